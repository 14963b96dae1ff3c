using System;
using System.Collections.Generic;

/// <summary>
/// The asset bundles the game has loaded; the basic ones load at login.
/// </summary>
public class BundleManager
{
    private static BundleManager _instance;

    public static BundleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BundleManager();
            }
            return _instance;
        }
    }

    public Action<string, bool> onBundleLoaded;
    private readonly HashSet<string> _loaded = new HashSet<string>();

    public void LoadBasicBundle(string name)
    {
        if (_loaded.Add(name) && onBundleLoaded != null)
        {
            onBundleLoaded(name, true);
        }
    }

    /// <summary>Loads a bundle that a scene needs (e.g. "ota+demon_invasion") ahead of it.</summary>
    public void CacheBundle(string name)
    {
        LoadBasicBundle(name);
    }
}
