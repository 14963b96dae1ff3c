using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The store's packages as the server sends them (Decode: a list of package rows, each joined
/// with its package and group config by IAPStorePackage), grouped for the store's tabs by the
/// groups' category, and the purchases of packages through the platform's billing
/// (PaymentManager). A purchase marks the list stale until the server's list comes again.
/// </summary>
public class IAPStorePackagePayload
{
    private static IAPStorePackagePayload _instance;

    public static IAPStorePackagePayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new IAPStorePackagePayload();
            return _instance;
        }
    }

    public event Action OnPackageDataChanged;
    public event Action<object> OnPurchaseSucceed;

    private List<IAPStorePackage> _packages = new List<IAPStorePackage>();
    private bool _dirty = true;

    public void Decode(object data)
    {
        ArrayList rows = data as ArrayList;
        if (rows == null)
            return;
        List<IAPStorePackage> packages = new List<IAPStorePackage>();
        foreach (object row in rows)
        {
            Hashtable table = row as Hashtable;
            if (table == null)
                continue;
            IAPStorePackage package = new IAPStorePackage();
            package.Decode(table);
            if (package.package != null && package.group != null)
                packages.Add(package);
        }
        _packages = packages;
        _dirty = false;
        IAPStoreWindowManager.Instance.SetDirty();
        PushPackageDataChanged();
    }

    /// <summary>Whether the list must be asked for again: never loaded, bought from, or a package's time is up.</summary>
    public bool CheckDirty()
    {
        return _dirty || _packages.Exists(x => x.endTime > 0 && x.endTime < NetServerTime.inst.ServerTimestamp);
    }

    public void RequestServerData()
    {
        RequestManager.inst.SendRequest("IAP:getPackages", new Hashtable(), (bool ret, object data) =>
        {
            Hashtable payload = data as Hashtable;
            if (ret && payload != null)
                Decode(payload["packages"]);
        });
    }

    public void PushPackageDataChanged()
    {
        if (OnPackageDataChanged != null)
            OnPackageDataChanged();
    }

    public List<IAPStorePackage> GetAllPackages()
    {
        return new List<IAPStorePackage>(_packages);
    }

    public List<IAPStorePackage> GetAvailablePackages()
    {
        return _packages.FindAll(x => x.CanPurchase);
    }

    /// <summary>The package of the group the player can buy now (the group's packages come one after another).</summary>
    public IAPStorePackage GetPackageByGroupId(long groupInternalId)
    {
        return _packages.Find(x => x.group.internalId == groupInternalId && x.CanPurchase);
    }

    /// <summary>The group's packages in the group's order.</summary>
    public List<IAPStorePackage> GetPackageListByGroupID(long groupInternalId)
    {
        List<IAPStorePackage> list = _packages.FindAll(x => x.group.internalId == groupInternalId);
        list.Sort((a, b) => a.group.GetPackagePosition(a.package.internalId).CompareTo(b.group.GetPackagePosition(b.package.internalId)));
        return list;
    }

    public IAPStorePackage GetNextPackage(IAPStorePackage current)
    {
        long nextId = current.NextPackageId;
        return _packages.Find(x => x.group == current.group && x.package.internalId == nextId);
    }

    public IAPStorePackage GetPrevPackage(IAPStorePackage current)
    {
        long prevId = current.PrevPackageId;
        return _packages.Find(x => x.group == current.group && x.package.internalId == prevId);
    }

    /// <summary>The packages on sale in the store tab of the category, one a group.</summary>
    public List<IAPStorePackage> GetPackageListByCategory(long categoryInternalId)
    {
        IAPPackageGroupCategory category = ConfigManager.inst.DB_IAPPackageGroupCategory.Get(categoryInternalId);
        List<IAPStorePackage> list = new List<IAPStorePackage>();
        if (category == null)
            return list;
        foreach (IAPStorePackage package in _packages)
        {
            if (package.group.category == category.id && package.CanPurchase && !list.Exists(x => x.group == package.group))
                list.Add(package);
        }
        return list;
    }

    /// <summary>The category's packages, recommended groups first, then by the groups' priority.</summary>
    public List<IAPStorePackage> GetRecommendPackageListByCategory(long categoryInternalId)
    {
        List<IAPStorePackage> list = GetPackageListByCategory(categoryInternalId);
        list.Sort((a, b) =>
        {
            if (a.group.IsRecommended != b.group.IsRecommended)
                return a.group.IsRecommended ? -1 : 1;
            return a.group.priority.CompareTo(b.group.priority);
        });
        return list;
    }

    /// <summary>The label the category's tab shows: that of its first labelled group.</summary>
    public string GetLabelByCategory(long categoryInternalId)
    {
        foreach (IAPStorePackage package in GetRecommendPackageListByCategory(categoryInternalId))
        {
            if (!string.IsNullOrEmpty(package.group.Label))
                return package.group.Label;
        }
        return string.Empty;
    }

    /// <summary>A package on sale that is paid with the price (pay id), from a recommended group when there is one.</summary>
    public IAPStorePackage GetRecommondedPackageByPayId(string payId)
    {
        List<IAPStorePackage> list = GetAvailablePackages().FindAll(x => x.package.pay_id == payId);
        list.Sort((a, b) => a.group.IsRecommended == b.group.IsRecommended ? 0 : (a.group.IsRecommended ? -1 : 1));
        return list.Count > 0 ? list[0] : null;
    }

    public void BuyProduct(string productId, string packageId, string groupId, Action onSuccess = null)
    {
        Buy(productId, packageId, groupId, onSuccess, null);
    }

    /// <summary>Buys an item sold outside the package list (a decoration, a VIP level...).</summary>
    public void BuySpecialProduct(long internalId, string productId, string id, string groupName, Action onSuccess)
    {
        Buy(productId, id, groupName, onSuccess, null);
    }

    /// <summary>Buys a package offered by a server-run page; its window and product go with the purchase.</summary>
    public void BuyCMSProduct(string iapId, string productId, string group, string windowId, string cmsProductId, Action onFail)
    {
        Hashtable payload = new Hashtable();
        payload.Add("iap_id", iapId);
        payload.Add("window_id", windowId);
        payload.Add("cms_product_id", cmsProductId);
        Buy(productId, Utils.Object2Json(payload), group, null, onFail);
    }

    /// <summary>Reports a finished payment to the publisher's analytics.</summary>
    public void PushBIOnPaymentSuccess(object result, string enterSource = null)
    {
        if (!Ixnelix.IxnelixSdk.Instance.IsSdkInstalled())
            return;
        Hashtable bi = new Hashtable();
        bi.Add("result", result);
        bi.Add("enter_source", enterSource ?? string.Empty);
        Ixnelix.IxnelixBi.Instance.TraceEvent("payment_success", Utils.Object2Json(bi));
    }

    private void Buy(string productId, string payload, string group, Action onSuccess, Action onFail)
    {
        PaymentManager.Instance.BlockBuyProduct(productId, payload, group, (bool paid) =>
        {
            if (!paid)
            {
                if (onFail != null)
                    onFail();
                return;
            }
            _dirty = true;
            if (OnPurchaseSucceed != null)
                OnPurchaseSucceed(payload);
            if (onSuccess != null)
                onSuccess();
        });
    }
}
