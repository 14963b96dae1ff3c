/*
 * Tracks AssetBundles loaded from file and the async asset requests made on them, so a bundle is
 * not unloaded while a request on it is still running. LoadFromFileSafety caches bundles by path
 * and reuses a live one, cancelling any pending unload of it. LoadAssetAsyncSafety records each
 * request under the bundle's name. UnloadSafety unloads at once when no unfinished request
 * remains, and otherwise queues the bundle with its unloadAllLoadedObjects flag. Update must be
 * called regularly: it drops finished requests and unloads queued bundles whose requests have
 * completed, while CanReset reports whether nothing is pending.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AssetBundleProtector
{
    /// <summary>
    /// Keyed by AssetBundle.name, not by file path. Lists can still hold finished requests until
    /// Update or GetRequestCount prunes them.
    /// </summary>
    private static Dictionary<string, List<AssetBundleRequest>> _allAssetBundleRequest =
        new Dictionary<string, List<AssetBundleRequest>>();

    /// <summary>
    /// Bundles whose unload is deferred; the value is the unloadAllLoadedObjects flag later passed
    /// to Unload.
    /// </summary>
    private static Dictionary<AssetBundle, bool> _allAssetBundleWaitUnload =
        new Dictionary<AssetBundle, bool>();

    private static Dictionary<string, AssetBundle> _allLoaded = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Scratch list for Update: entries are removed from _allAssetBundleWaitUnload after its
    /// enumeration, because changing a Dictionary inside foreach throws.
    /// </summary>
    private static List<AssetBundle> _allUnloaded = new List<AssetBundle>();

    public static AssetBundle LoadFromFileSafety(string bundlePath)
    {
        D.Log(Color.green, "LoadFromFileSafety: {0}", bundlePath);
        AssetBundle assetBundle = null;
        // A cached path is reused only if the bundle object is still alive (Unity's bool
        // conversion is false for a destroyed object). Reusing it also cancels a queued unload, so
        // Update will not unload it later.
        if (_allLoaded.TryGetValue(bundlePath, out assetBundle))
        {
            D.Error("AssetBundleAlreadyLoaded: + {0}, Skip Load From File", bundlePath);
            if (assetBundle)
            {
                if (_allAssetBundleWaitUnload.ContainsKey(assetBundle))
                {
                    _allAssetBundleWaitUnload.Remove(assetBundle);
                }
                return assetBundle;
            }
            else
            {
                // The stale entry is dropped first so the Add below does not throw on a duplicate
                // key.
                _allLoaded.Remove(bundlePath);
            }
        }

        assetBundle = AssetBundle.LoadFromFile(bundlePath);
        // Only successful loads are cached; a failed load returns null without being recorded.
        if (assetBundle)
        {
            _allLoaded.Add(bundlePath, assetBundle);
        }
        return assetBundle;
    }

    public static AssetBundleRequest LoadAssetAsyncSafety(this AssetBundle assetBundle,
                                                          string assetName, System.Type type)
    {
        var request = assetBundle.LoadAssetAsync(assetName, type);
        AddRequest(assetBundle.name, request);
        return request;
    }

    private static void AddRequest(string bundleName, AssetBundleRequest request)
    {
        List<AssetBundleRequest> requests = null;
        if (!_allAssetBundleRequest.TryGetValue(bundleName, out requests))
        {
            requests = new List<AssetBundleRequest>();
            _allAssetBundleRequest.Add(bundleName, requests);
        }
        requests.Add(request);
    }

    /// <summary>
    /// Counts unfinished requests and prunes finished ones as a side effect, walking backward so
    /// RemoveAt does not skip items. Example: [done, pending, done] leaves [pending] and returns 1.
    /// </summary>
    private static int GetRequestCount(AssetBundle assetBundle)
    {
        int count = 0;
        List <AssetBundleRequest> requests = null;
        if (_allAssetBundleRequest.TryGetValue(assetBundle.name, out requests))
        {
            for (int i = requests.Count - 1; i >= 0; i--)
            {
                if (requests[i].isDone)
                {
                    requests.RemoveAt(i);
                }
                else
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// False while any request list is non-empty, including finished requests not yet pruned. When
    /// nothing is queued for unload, this getter also unloads every cached bundle with Unload(true)
    /// and clears the cache, so reading it has effects.
    /// </summary>
    public static bool CanReset
    {
        get {
            foreach (var requests in _allAssetBundleRequest)
            {
                var request = requests.Value;
                if (request.Count > 0)
                {
                    return false;
                }
            }
            if (_allAssetBundleWaitUnload.Count <= 0 && _allLoaded.Count > 0)
            {
                foreach (var item in _allLoaded)
                {
                    D.Warn(item.Key);
                    item.Value.Unload(true);
                }
                _allLoaded.Clear();
            }
            return _allAssetBundleWaitUnload.Count <= 0;
        }
    }

    public static void Update()
    {
        foreach (var requests in _allAssetBundleRequest)
        {
            var requestList = requests.Value;
            for (int j = requestList.Count - 1; j >= 0; j--)
            {
                if (requestList[j].isDone)
                {
                    requestList.RemoveAt(j);
                }
            }
        }

        // A queued bundle is unloaded only once GetRequestCount finds no unfinished request, using
        // the flag stored when it was queued.
        foreach (var bundlePair in _allAssetBundleWaitUnload)
        {
            var bundle = bundlePair.Key;
            if (GetRequestCount(bundle) <= 0)
            {
                RemoveFromLoaded(bundle);
                bundle.Unload(bundlePair.Value);
                _allUnloaded.Add(bundle);
            }
            
        }

        foreach (var bundle in _allUnloaded)
        {
            _allAssetBundleWaitUnload.Remove(bundle);
        }
        _allUnloaded.Clear();
    }

    /// <summary>
    /// Linear search by value. It returns right after the first removal, so enumeration never
    /// continues over the modified dictionary.
    /// </summary>
    private static void RemoveFromLoaded(AssetBundle assetBundle)
    {
        foreach (var item in _allLoaded)
        {
            if (item.Value == assetBundle)
            {
                _allLoaded.Remove(item.Key);
                return;
            }
        }
    }

    public static void UnloadSafety(this AssetBundle assetBundle, bool unloadAllLoadedObjects = false)
    {
        // Unity's null check also catches a destroyed bundle, so UnloadSafety on an already
        // unloaded bundle does nothing.
        if (!assetBundle)
        {
            return;
        }
        D.Log(Color.yellow, "UnloadSafety: {0}", assetBundle.name);
        if (assetBundle == null)
        {
            return;
        }

        if (GetRequestCount(assetBundle) <= 0)
        {
            RemoveFromLoaded(assetBundle);
            assetBundle.Unload(unloadAllLoadedObjects);
        }
        else
        {
            // Only the first queued flag is kept; while the bundle stays queued, a later call with
            // a different unloadAllLoadedObjects value is ignored.
            if (!_allAssetBundleWaitUnload.ContainsKey(assetBundle))
                _allAssetBundleWaitUnload.Add(assetBundle, unloadAllLoadedObjects);
        }
    }
}
