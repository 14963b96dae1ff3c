/*
 * Shows a scrolling list of in-app purchase packages: either those with a special offer priority
 * or those flagged for the full listing, depending on the display type passed when opening. OnOpen
 * reads the parameter, subscribes to user and package events, and builds a fixed pool of renderers
 * that the wrap content recycles. OnShow then fills that pool through OnInitializePackageRenderer.
 * Every refresh goes through UpdateListUI, which rebuilds m_PackageList, resizes the wrap index
 * range and scrolls to the group remembered from the parameter or from the last finished purchase.
 * OnClose disposes the pool and unsubscribes the handlers. It then shows the bind popup if a
 * purchase succeeded while the dialog was open, or otherwise the sign-in popup when the dialog was
 * opened from first loading.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using DB;
using I2.Loc;

public class IAPStoreMonthlySpecialDlg : Dialog
{
    /// <summary>
    /// Number of renderer objects created for the wrap content; longer lists reuse these same
    /// objects as rows scroll past.
    /// </summary>
    public int MAX_WARP_CHILDREN_COUNT = 3;
    /// <summary>
    /// Row height in local units, used both as the wrap item size and to compute the scroll offset
    /// in FocusChild.
    /// </summary>
    public int WRAP_CHILD_HEIGHT = 1035;

    public UILabel m_GoldCount;
    public UILabel m_title;
    public GameObject m_PackagePrefab;
    public UIWrapContent m_Wrap;
    public UIScrollView m_ScrollView;
    public GameObject currencyBtn;
    public UILabel noPackage;
    public UITexture m_BgTextrue;

    private string m_EnterSource = string.Empty;
    /// <summary>
    /// Set when a purchase succeeds; on close it shows the bind popup instead of the sign-in popup.
    /// </summary>
    private bool m_NeedToTip;
    /// <summary>
    /// Group to scroll to on the next refresh; zeroed when a purchase starts and set to the
    /// purchased group when it ends.
    /// </summary>
    private long m_GroupId;
    private long m_PackageId;
    private Parameter.DisplayType m_DisplayType;
    private bool _isFromFirstLoading;
    /// <summary>
    /// Renderer pool owned by this dialog, disposed and cleared in OnClose.
    /// </summary>
    private List<IAPStoreRenderer> m_ItemList = new List<IAPStoreRenderer>();
    /// <summary>
    /// Current filtered and sorted packages; the magnitude of each wrap real index points into this
    /// list.
    /// </summary>
    private List<IAPStorePackage> m_PackageList = new List<IAPStorePackage>();

    public class Parameter : Dialog.DialogParameter
    {
        public string groupId;
        public string enterSource;
        public DisplayType displayType;
        public bool isFromFirstLoading;

        public enum DisplayType
        {
            MonthlySpecial,
            All,
            Alliance1v1
        }
    }

    #region DialogBase

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        Parameter data = orgParam as Parameter;
        // Falls back to monthly special when the parameter is null or of another type.
        m_DisplayType = Parameter.DisplayType.MonthlySpecial;
        if (data != null)
        {
            // TryParse writes 0 for a null or non-numeric id, so the field never keeps an earlier
            // value.
            long.TryParse(data.groupId, out m_GroupId);
            m_EnterSource = data.enterSource != null
                ? data.enterSource
                : string.Empty;
            m_DisplayType = data.displayType;
            _isFromFirstLoading = data.isFromFirstLoading;
        }

        // Holds back the bind popup while this dialog is open; OnClose clears the flag and shows
        // the popup itself if needed.
        AccountManager.Instance.DelayShowBind = true;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        IAPStorePackagePayload.Instance.OnPurchaseSucceed += OnPaymentSuccess;
        IAPStorePackagePayload.Instance.OnPackageDataChanged += OnPackageDataChanged;

        // init UI
        switch (m_DisplayType)
        {
            case Parameter.DisplayType.MonthlySpecial:
                m_title.text = Utils.XLAT("iap_this_month_deal_title");
                break;

            case Parameter.DisplayType.All:
                m_title.text = Utils.XLAT("iap_all_package");
                break;
        }

        // init wrap content
        for (int i = 0; i < MAX_WARP_CHILDREN_COUNT; i++)
        {
            // Each clone is parented under the wrap with a reset transform and stays hidden until
            // the wrap assigns it a row.
            IAPStorePackageRenderer renderer = UnityEngine.Object.Instantiate(m_PackagePrefab).GetComponent<IAPStorePackageRenderer>();
            renderer.transform.SetParent(m_Wrap.transform);
            renderer.transform.localPosition = Vector3.zero;
            renderer.transform.localScale = Vector3.one;
            renderer.Init();
            renderer.gameObject.SetActive(false);
            m_ItemList.Add(renderer);
        }
        m_ScrollView.ResetPosition();
        // The template is hidden after cloning so that only the pooled clones remain visible.
        m_PackagePrefab.SetActive(false);
        m_Wrap.itemSize = WRAP_CHILD_HEIGHT;
        m_Wrap.DisableStart();
        m_Wrap.onInitializeItem = OnInitializePackageRenderer;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        m_Wrap.onInitializeItem = OnInitializePackageRenderer;
        // The list and the wrap index range must be current before WrapContent, so that children
        // are initialized against the new data.
        UpdateListUI();
        m_Wrap.SortBasedOnScrollMovement(true);
        m_Wrap.WrapContent();
        m_ScrollView.ResetPosition();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        // Unhooked while hidden so recycled children are not filled; OnShow sets it again.
        m_Wrap.onInitializeItem = null;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        foreach (IAPStoreRenderer item in m_ItemList)
            item.Dispose();
        m_ItemList.Clear();

        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        IAPStorePackagePayload.Instance.OnPurchaseSucceed -= OnPaymentSuccess;
        IAPStorePackagePayload.Instance.OnPackageDataChanged -= OnPackageDataChanged;
        AccountManager.Instance.DelayShowBind = false;
        // A successful purchase takes precedence, so the sign-in popup opens only when no bind
        // popup is due.
        if (m_NeedToTip)
        {
            m_NeedToTip = false;
            AccountManager.Instance.ShowBindPop();
        }
        else if (_isFromFirstLoading)
        {
            CitadelSystem.inst.OpenSignInPopUp();
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// The wrap counts rows downward with negative real indexes, and minIndex is set to -(count-1),
    /// so the absolute value gives the list position; e.g. realIndex -2 shows m_PackageList[2].
    /// </summary>
    private void OnInitializePackageRenderer(GameObject go, int wrapIndex, int realIndex)
    {
        // index
        int index = Mathf.Abs(realIndex);

        // out of range
        if (index >= m_PackageList.Count)
        {
            // Recycled children past the end of the list are hidden, e.g. the third pooled row
            // when only 2 packages exist.
            go.SetActive(false);
            return;
        }

        // renderer
        IAPStorePackage package = m_PackageList[index];
        go.SetActive(true);
        IAPStorePackageRenderer renderer = go.GetComponent<IAPStorePackageRenderer>();
        // The callbacks capture this row's package and index; the traced position is 1-based, and
        // the list count is read when the callback runs.
        renderer.SetData(
            package,
            () =>
            {
                // Clears the remembered focus target; OnPurchasePackageEnd later sets it to the
                // purchased group.
                OnPurchaseBegin();

                // Discount amount in price units, e.g. price 10 with discount 30 gives 3.
                double discount = package.priceInfo.price * package.package.discount / 100d;
                OperationTrace.TraceBuyShopItem(
                    "IAPDealOfMonth", 
                    package.id, index + 1, m_PackageList.Count,
                    package.priceInfo.price,
                    SubscriptionSystem.Instance.IsActive(),
                    discount,
                    package.LeftTime,
                    package.LeftPurchaseCount,
                    package.MaxPurchaseCount);
            },
            OnPurchasePackageEnd, 
            () =>
            {
                double discount = package.priceInfo.price * package.package.discount / 100d;
                OperationTrace.TraceViewShopItemDetail(
                    "IAPDealOfMonth", 
                    package.id, index + 1, m_PackageList.Count,
                    package.priceInfo.price,
                    SubscriptionSystem.Instance.IsActive(),
                    discount,
                    package.LeftTime,
                    package.LeftPurchaseCount,
                    package.MaxPurchaseCount);
            });
    }

    private void OnUserDataChanged(long uid)
    {
        // Changes for other users are ignored.
        if (uid == PlayerData.inst.uid)
        {
            m_GoldCount.text = Utils.FormatThousands(PlayerData.inst.userData.currency.gold.ToString());
        }
    }

    #endregion

    #region Event Handlers

    public void OnCloseBtnClicked()
    {
        UIManager.inst.CloseDlg(null);
    }

    public void OnIAPStoreBtnClicked()
    {
        OperationTrace.TraceClickGetMoreButton(name);
        Utils.ShowIAPStore(null);
    }

    private void OnPaymentSuccess(object result)
    {
        // Only redraws the existing renderers; the list itself is rebuilt when package data
        // changes.
        foreach (IAPStoreRenderer item in m_ItemList)
            item.UpdateUI();

        m_NeedToTip = true;
        IAPStorePackagePayload.Instance.PushBIOnPaymentSuccess(result, m_EnterSource);
    }

    private void OnPackageDataChanged()
    {
        UpdateListUI();
    }

    private void OnPurchaseBegin()
    {
        m_GroupId = 0;
        m_PackageId = 0;
    }

    private void OnPurchasePackageEnd(long groupId, long packageID)
    {
        m_GroupId = groupId;
        m_PackageId = packageID;
        // Rebuilding the list here also scrolls to the purchased group through UpdateContent.
        UpdateListUI();
    }   

    #endregion

    #region Private

    private void UpdateListUI()
    {
        // Refreshes the gold label by passing the local user's id.
        OnUserDataChanged(PlayerData.inst.uid);
        UpdateContent();
        
        BuilderFactory.Instance.HandyBuild(m_BgTextrue, "Texture/IAP/bg_iap_package_1", null, false, true, string.Empty);
    }

    private void UpdateContent()
    {
        // package list
        m_PackageList = GetPackageList();

        // 礼包列表
        if (m_PackageList.Count > 0)
        {
            noPackage.gameObject.SetActive(false);
            m_Wrap.gameObject.SetActive(true);

            // wrap setup
            m_Wrap.minIndex = -(m_PackageList.Count - 1);
            m_Wrap.maxIndex = 0;
        }
        else
        {
            m_Wrap.gameObject.SetActive(false);
            noPackage.gameObject.SetActive(true);
            noPackage.text = ScriptLocalization.Get("iap_sold_out_description", true);
        }

        // Focus still runs on an empty list; FindPackageItem then returns -1 and the scroll
        // position is left unchanged.
        FocusPackage(this.m_GroupId, this.m_PackageId);
        m_Wrap.RefreshItems();
    }

    private List<IAPStorePackage> GetPackageList()
    {
        List<IAPStorePackage> list = new List<IAPStorePackage>();
        // Alliance1v1 matches no case, so it yields an empty list and the sold out text.
        switch (m_DisplayType)
        {
            case Parameter.DisplayType.MonthlySpecial:
            {
                List<IAPStorePackage> allPackages = IAPStorePackagePayload.Instance.GetAllPackages();
                foreach (IAPStorePackage package in allPackages)
                {
                    // Groups with priority -1 are excluded from this listing.
                    if (package.group.specialOfferPriority != -1)
                        list.Add(package);
                }
                list.Sort(CompareSpecialPackageList);
                break;
            }
            
            case Parameter.DisplayType.All:
            {
                List<IAPStorePackage> allPackages = IAPStorePackagePayload.Instance.GetAllPackages();
                foreach (IAPStorePackage package in allPackages)
                {
                    if (package.group.IsAll)
                        list.Add(package);
                }
                list.Sort(CompareAllPackageLList);
                break;
            }
        }
        return list;
    }

    private int CompareSpecialPackageList(IAPStorePackage a, IAPStorePackage b)
    {
        // Sorts ascending by specialOfferPriority; Math.Sign limits the result to -1, 0 or 1.
        return Math.Sign(a.group.specialOfferPriority - b.group.specialOfferPriority);
    }

    private int CompareAllPackageLList(IAPStorePackage a, IAPStorePackage b)
    {
        // Recommended groups sort after the others, and ties are broken by ascending priority;
        // e.g. a recommended priority 1 group comes after a plain priority 5 group.
        bool firstValue = a.group.IsRecommended;
        bool secondValue = b.group.IsRecommended;
        if (firstValue != secondValue)
        {
            return firstValue ? 1 : -1;
        }
        return a.group.priority - b.group.priority;
    }

    private void FocusPackage(long groupId, long packageID)
    {
        int index = FindPackageItem(groupId, packageID);
        if (index != -1)
            FocusChild(index);
    }

    private void FocusChild(int index)
    {
        // The panel moves up by index rows while the clip offset moves down by the same amount, so
        // that row lands at the top; e.g. index 2 gives 2070.
        m_ScrollView.panel.transform.localPosition = index * Vector3.up * WRAP_CHILD_HEIGHT;
        m_ScrollView.panel.clipOffset = index * Vector3.down * WRAP_CHILD_HEIGHT;
        m_Wrap.WrapContent();
    }

    private int FindPackageItem(long groupId, long packageID)
    {
        for (int i = 0; i < m_PackageList.Count; ++i)
        {
            IAPStorePackage package = m_PackageList[i];
            // Only the group id is compared, so the first package of a matching group is chosen
            // whatever its package id.
            if (package != null && groupId == package.group.internalId)
               return i;
        }
        return -1;
    }
    #endregion
}
