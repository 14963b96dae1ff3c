using System.Collections.Generic;

/// <summary>
/// Lazily created singleton caching the visible store categories and their tab names.
/// </summary>
public class IAPStoreWindowManager
{
    private static IAPStoreWindowManager _instance;

    private List<IAPPackageGroupCategory> _allCategories;
    private string[] _nameList;

    /// <summary>
    /// One flag guards both caches; refilling the categories discards the names, so GetNameList
    /// rebuilds them from the current categories.
    /// </summary>
    bool _dirty = true;

    public static IAPStoreWindowManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IAPStoreWindowManager();
            }
            return _instance;
        }
    }

    public void SetDirty()
    {
        _dirty = true;
    }

    public List<IAPPackageGroupCategory> GetAllCategories()
    {
        if (_dirty)
        {
            var list = ConfigManager.inst.DB_IAPPackageGroupCategory.GetAllCategories();
            _allCategories = new List<IAPPackageGroupCategory>();
            for (int ix = 0; ix < list.Length; ix++)
            {
                var category = list[ix];
                var packages = IAPStorePackagePayload.Instance.GetPackageListByCategory(category.internalId);
                // Categories with no packages are hidden, except "gold", which always shows.
                if ((packages != null && packages.Count > 0) || "gold" == category.id)//有礼包就添加
                {
                    _allCategories.Add(category);
                }
            }
            // Ascending priority; subtraction assumes priorities too small to overflow int.
            _allCategories.Sort((IAPPackageGroupCategory a, IAPPackageGroupCategory b) =>
            {
                return a.priority - b.priority;
            });
            _nameList = null;
            _dirty = false;
        }
        return _allCategories;
    }

    public string[] GetNameList()
    {
        if (_dirty || _nameList == null)
        {
            List<IAPPackageGroupCategory> allCategories = GetAllCategories();
            _nameList = new string[allCategories.Count];
            for (int i = 0; i < allCategories.Count; i++)
            {
                string text = allCategories[i].LocName;
                _nameList[i] = text;
            }
            // If GetAllCategories already cleared the flag this set has no effect; names are
            // rebuilt above whenever the categories were refilled since the last build.
            _dirty = false;
        }
        return _nameList;
    }
}
