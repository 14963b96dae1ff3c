/*
 * Main IAP store window. It has a tab bar of package categories, a two-column grid of cells for
 * the chosen category, and the player's gold or diamond count. OnShow attaches the handlers and
 * builds the bar, and the tab it selects fills the grid through OnButtonBarSelect and UpdateUI.
 * Package data changes, purchases and a per-second tick then refresh the grid or its cells, and
 * OnHide detaches each handler it added. The container fills cells through OnRefreshCell, which
 * sends package data and gold data to their own components.
 */
using UnityEngine;
using UI;
using DB;
using System.Collections.Generic;

public class IAPStoreWindowDialog : Dialog
{
    [SerializeField]
    UILabel _labelGold;
    [SerializeField]
    UIButton _buttonStore;
    [SerializeField]
    UIScrollView _scrollView;
    [SerializeField]
    UICustomContainer _customContainer;
    [SerializeField]
    UINavigationBar _buttonBar;
    [SerializeField]
    GameObject _goldItem;
    [SerializeField]    
    DiamondItem _diamondItem;

    IAPPackageGroupCategory _category;
    /// <summary>
    /// True when a tab is chosen, so the list scrolls back to the top. Data refreshes set it to
    /// false to keep the scroll position.
    /// </summary>
    bool _scrollViewReset = true;

    #region override    

    public override void OnInit(UIControler.UIParameter orgParam)
    {
        base.OnInit(orgParam);
        UpdateSV();
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Only one currency display is active, matching the branch UpdateCurrencyCount writes to.
        _goldItem.SetActive(!CustomDefine.IsDiamondEnabled);
        _diamondItem.gameObject.SetActive(CustomDefine.IsDiamondEnabled);

        _customContainer.OnRefreshCell = OnRefreshCell;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        IAPStorePackagePayload.Instance.OnPackageDataChanged += OnPackageDataChanged;
        IAPStorePackagePayload.Instance.OnPurchaseSucceed += OnPaymentSuccess;
        Oscillator.Instance.secondEvent += OnSecond;
        UIEventListener.Get(_buttonStore.gameObject).onClick = OnStoreClick;

        // Building the bar selects a tab through OnButtonBarSelect, which fills the grid: that of
        // the package group the store was opened on (Utils.ShowIAPStore), else the first.
        UpdateNavigationBar(orgParam as IAPStoreDialog.Parameter);
        // The server request comes after the grid has already been drawn from the data on hand.
        if (IAPStorePackagePayload.Instance.CheckDirty())
        {
            IAPStorePackagePayload.Instance.RequestServerData();
        }
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        _buttonBar.Dispose();
        _customContainer.OnRefreshCell = null;
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        IAPStorePackagePayload.Instance.OnPackageDataChanged -= OnPackageDataChanged;
        IAPStorePackagePayload.Instance.OnPurchaseSucceed -= OnPaymentSuccess;
        Oscillator.Instance.secondEvent -= OnSecond;
        UIEventListener.Get(_buttonStore.gameObject).onClick = null;
        // Clearing the category makes the next tab selection rebuild the grid even for the same
        // tab. It also makes a late package purchase callback skip UpdateUI.
        _category = null;
    }

    #endregion

    #region Events    

    void OnStoreClick(GameObject go)
    {
        UIManager.inst.OpenDlg(UIManager.DialogType.IAPStoreDialog);
    }    

    void OnButtonBarSelect(int index)
    {
        _scrollViewReset = true;
        var list = IAPStoreWindowManager.Instance.GetAllCategories();
        // Clamped so that an index past either end selects the nearest existing tab.
        index = Mathf.Clamp(index, 0, list.Count - 1);
        var category = list[index];
        // Reselecting the tab already shown skips the rebuild but still traces the category.
        if (_category == null || category.internalId != _category.internalId)
        {
            _category = category;
            UpdateUI();
        }
        OperationTrace.TraceIAPWindowCategory(_category.id);
    }

    void OnRefreshCell(int cellIndex, GameObject cell, object userData)
    {
        // Cells from template 0 carry IAPStorePackage data and cells from template 1 carry
        // IAPGoldInfo. Any other data is ignored.
        var package = userData as IAPStorePackage;
        if (package != null)
        {
            RefreshPackage(cell, package);
            return;
        }
        var goldInfo = userData as IAPGoldInfo;
        if (goldInfo != null)
        {
            RefreshGold(cell, goldInfo);
            return;
        }
    }

    void OnUserDataChanged(long uid)
    {
        if (uid == PlayerData.inst.uid)
        {
            UpdateCurrencyCount();
        }
    }

    void OnPackageDataChanged()
    {
        // A data refresh redraws the grid but keeps the scroll position.
        _scrollViewReset = false;
        UpdateUI();
    }

    void OnPaymentSuccess(object result)
    {
        IAPStorePackagePayload.Instance.PushBIOnPaymentSuccess(result);
    }

    void OnSecond(int second)
    {
        _customContainer.ForeachInstance(HandleInstance);
    }

    void HandleInstance(GameObject obj, object userData)
    {
        // Only package cells get the per-second call, which updates their countdown. Gold cells
        // are skipped.
        if (userData is IAPStorePackage)
        {
            obj.GetComponent<IAPStoreWindowPackageComponent>().OnSecond();
        }
    }

    #endregion

    #region View

    void UpdateCurrencyCount()
    {
        if (CustomDefine.IsDiamondEnabled)
        {
            _diamondItem.SetData(PlayerData.inst.userData.currency.diamond);
        }
        else
        {
            _labelGold.text = Utils.FormatThousands(PlayerData.inst.userData.currency.gold.ToString());
        }
    }

    void UpdateUI()
    {
        UpdateCurrencyCount();
        _customContainer.ClearAll();
        // The "gold" category lists the configured gold offers. Every other category lists its
        // recommended packages.
        if (_category.id != "gold")
        {
            var packageList = IAPStorePackagePayload.Instance.GetRecommendPackageListByCategory(_category.internalId);
            // An empty category rebuilds the tab bar and returns with the grid cleared. Rebuilding
            // selects tab 0, which can redraw with another category.
            if (packageList.Count <= 0)
            {
                UpdateNavigationBar();
                return;
            }
            packageList.Sort((IAPStorePackage x, IAPStorePackage y) =>
            {
                // Sorted by descending priorityNew, so the higher value comes first.
                return -x.group.priorityNew.CompareTo(y.group.priorityNew);//大的优先
            });
            var bound = _customContainer.GetTemplateBounds(0);
            for (int i = 0; i < packageList.Count; i++)
            {
                var packageData = packageList[i];
                // Two columns: even i sits at x 0, odd i at one cell width, and the row is i / 2
                // downward. For a 300x200 cell and i = 3, x = 300 and y = -200 - 100 = -300.
                var position = new Vector3(i % 2 == 0 ? 0 : bound.size.x, (-i / 2) * bound.size.y, 0);
                position.y -= bound.size.y * 0.5f;
                _customContainer.AddCell(0, position, packageData);
            }
        }
        else
        {
            var goldList = ConfigManager.inst.DB_IAPGold.GetDataList();
            var bound = _customContainer.GetTemplateBounds(1);
            for (int i = 0; i < goldList.Length; i++)
            {
                var goldInfo = goldList[i];
                var position = new Vector3(i % 2 == 0 ? 0 : bound.size.x, (-i / 2) * bound.size.y, 0);
                position.y -= bound.size.y * 0.5f;
                _customContainer.AddCell(1, position, goldInfo);
            }
        }
        // Cells are laid out at once so the scroll reset below measures the new content.
        _customContainer.UpdateImmediately();
        if (_scrollViewReset)
        {
            _scrollView.ResetPosition();
        }
    }

    void UpdateNavigationBar(IAPStoreDialog.Parameter param = null)
    {
        var names = IAPStoreWindowManager.Instance.GetNameList();
        var categories = IAPStoreWindowManager.Instance.GetAllCategories();
        // Names and categories come from the same cached list, so tab i stands for categories[i].
        _buttonBar.Initialize(names, OnButtonBarSelect, GetCategoryIndex(categories, param));

        // Tag labels are matched to categories by child order, so their count must not exceed the
        // number of categories.
        var labels = _buttonBar.GetComponentsInChildren<IAPPackageGroupLabel>();
        for (var i = 0; i < labels.Length; i++)
        {
            var category = categories[i];
            string labelStr = IAPStorePackagePayload.Instance.GetLabelByCategory(category.internalId);
            labels[i].SetData(labelStr);
        }
    }

    /// <summary>
    /// The tab of the category that holds the parameter's package group (its internal id, as the
    /// callers give it) while a package of it is on sale; the first tab otherwise.
    /// </summary>
    int GetCategoryIndex(List<IAPPackageGroupCategory> categories, IAPStoreDialog.Parameter param)
    {
        long groupId;
        if (param == null || !long.TryParse(param.groupId, out groupId))
        {
            return 0;
        }
        var package = IAPStorePackagePayload.Instance.GetPackageByGroupId(groupId);
        // FindIndex gives -1 when no tab has the package's category, and Mathf.Max turns that into
        // tab 0.
        return package == null ? 0 : Mathf.Max(0, categories.FindIndex(x => x.id == package.group.category));
    }

    void RefreshPackage(GameObject cell, IAPStorePackage packageData)
    {
        var component = cell.GetComponent<IAPStoreWindowPackageComponent>();
        component.SetData(packageData, OnBuyPackage);
    }

    void RefreshGold(GameObject cell, IAPGoldInfo goldInfo)
    {
        var component = cell.GetComponent<IAPStoreWindowGoldComponent>();
        component.SetData(goldInfo, OnBuyGold);
    }

    #endregion

    #region Buy    

    /// <summary>
    /// UpdateUI runs as the completion callback while the window shows a tab, so counts and limits
    /// refresh after buying.
    /// </summary>
    void OnBuyPackage(IAPStorePackage packageData)
    {
        IAPStorePackagePayload.Instance.BuyProduct(packageData.package.productId, packageData.id, packageData.group_id, () =>
        {
            if (_category != null)
            {
                UpdateUI();
            }
        });
    }

    void OnBuyGold(IAPGoldInfo goldInfo)
    {
        // The grid is redrawn only when the purchase callback reports true.
        PaymentManager.Instance.BlockBuyProduct(goldInfo.productId, string.Empty, string.Empty, (bool obj) =>
        {
            if (obj)
            {
                UpdateUI();
            }
        });
    }

    #endregion

    void UpdateSV()
    {
        // While the lucky card activity is open, the clip offset is zeroed and the clip rect is
        // lowered by 70 and made 140 shorter.
        if (LuckyCardManager.Instance.IsActivityOpen)
        {
            _scrollView.panel.clipOffset = new Vector2(0, 0);
            var region = _scrollView.panel.baseClipRegion;
            _scrollView.panel.SetRect(region.x, region.y - 70, region.z, region.w - 140);
        }
    }
}
