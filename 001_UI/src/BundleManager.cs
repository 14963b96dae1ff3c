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

    public Action<string> onBundleLoaded;
    private readonly HashSet<string> _loaded = new HashSet<string>();

    public void LoadBasicBundle(string name)
    {
        if (_loaded.Add(name) && onBundleLoaded != null)
        {
            onBundleLoaded(name);
        }
    }
}
