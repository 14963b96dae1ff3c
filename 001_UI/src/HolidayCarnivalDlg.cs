/*
 * Runs the holiday carnival shop dialog, which has a normal and a special tab. Opening subscribes
 * to user data, tab selection, manager currency and carnival events, and the per-second tick.
 * Clear removes all of these handlers and runs on open, close and finalize, so reopening does not
 * stack them. Switching tabs sets _mCurShopCategory, and RefreushUI rebuilds the currency, hint,
 * item list and red dots for that category. Manager notices update the currency and red dots in
 * between, and the tick closes the dialog once the event's show time has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;

public class HolidayCarnivalDlg : Dialog
{
    [SerializeField] private UILabel _title;
	[SerializeField] private UILabel _timeLeftLbl;


    [SerializeField] private GameObject _currencyNode;
    [SerializeField] private UITexture _currencyIcon;
    [SerializeField] private UILabel _currencyCount;

    [SerializeField] private UILabel _leftHintTxt;
    [UnityEngine.Serialization.FormerlySerializedAs("m_getMoreBtn")]
    [SerializeField]
    private UIButton m_getMoreBtn;
    [SerializeField] private GameObject _moreSpecialCurrencyBtnRedDot;
    [SerializeField] private GameObject _moreSpecialCurrencyTabRedDot; //红点只是提示


    [SerializeField]
    private UIScrollView _itemScrollView;
    [SerializeField]
    private UIGrid _itemGrid;
    [SerializeField]
    private PrefabPool _itemPool;

    [SerializeField] private UIButtonBar m_topCategoryTab;
    [SerializeField] private GameObject m_normalRedDot;
    [SerializeField] private GameObject m_specialRedDot;

    /// <summary>
    /// Set by OnRedDotVisibleChanged and consumed by RefreshCurrencySufficientToBuyRedDot when the
    /// matching tab is shown.
    /// </summary>
    private bool _isNormalCurrencySufficient;
    private bool _isSpecialCurrencySufficient;

    private List<HolidayCarnivalShopItemView> _items = new List<HolidayCarnivalShopItemView>();
    /// <summary>
    /// RefreshItems, RefreshCurrency and RefreshHint all return early while this is NONE.
    /// </summary>
    private ENUM_SHOP_CATEGORY _mCurShopCategory = ENUM_SHOP_CATEGORY.NONE;
    private HolidayCarnivalManager HCManager { get { return HolidayCarnivalManager.Instance; } }
    private HolidayCarnivalActivityInfo HCActivityInfo { get { return HCManager.HolidayCarnivalActivityInfo; } }

    #region override

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Clear runs first so the handlers added below are never subscribed twice.
        Clear();
        NGUITools.SetActive(gameObject, true);
        DBManager.inst.DB_User.onDataUpdate += OnUserDataUpdate;
        m_topCategoryTab.OnSelectedHandler += OnStoreTopCategoryClick;
        // Tab index and category share values, as the casts here and in OnStoreTopCategoryClick
        // show, so this index selects the special tab.
        m_topCategoryTab.SelectedIndex = (int) ENUM_SHOP_CATEGORY.SPECIAL;
		m_getMoreBtn.onClick.Clear();
		EventDelegate.Add(m_getMoreBtn.onClick, OnGetMoreClicked);
        HolidayCarnivalManager.Instance.Tell_OnCurrencySufficient += OnRedDotVisibleChanged;
        HolidayCarnivalManager.Instance.Tell_DBItemCurrencyChanged += RefreshCurrency;
        HolidayCarnivalManager.Instance.Tell_DBHolidayCarnivalChanged += RefreshGetMoreBtnRedDot;
		Oscillator.Instance.secondEvent += OnSecondEvent; 
		// Requests a currency-sufficiency check with the HUD type. OnRedDotVisibleChanged skips
		// only notices whose excludeUi is this dialog's own type.
		FirstCheckCurrencySufficientRedDot();
		UpdateTimeLeft();

    }
    private void FirstCheckCurrencySufficientRedDot()
    {
        if (HolidayCarnivalManager.Instance.Listen_ForceCheckCurrencySufficient != null)
        {
            HolidayCarnivalManager.Instance.Listen_ForceCheckCurrencySufficient(0, typeof(HolidayCarnivalHUD));
        }
    }

    private void Clear()
    {
        // Re-sorts the manager's shop items on every open, close and finalize.
        HolidayCarnivalManager.Instance.SortingShopItems();
        _isNormalCurrencySufficient = false;
        _isSpecialCurrencySufficient = false;
        NGUITools.SetActive(_moreSpecialCurrencyBtnRedDot, false);
        NGUITools.SetActive(_moreSpecialCurrencyTabRedDot, false);
        NGUITools.SetActive(m_normalRedDot, false);
        NGUITools.SetActive(m_specialRedDot, false);
        // Removing a handler that was never added does nothing for C# events, so Clear can run
        // before anything is subscribed.
        DBManager.inst.DB_User.onDataUpdate -= OnUserDataUpdate;
        m_topCategoryTab.OnSelectedHandler -= OnStoreTopCategoryClick;
		m_getMoreBtn.onClick.Clear();
		HolidayCarnivalManager.Instance.Tell_OnCurrencySufficient -= OnRedDotVisibleChanged;
        HolidayCarnivalManager.Instance.Tell_DBItemCurrencyChanged -= RefreshCurrency;
        HolidayCarnivalManager.Instance.Tell_DBHolidayCarnivalChanged -= RefreshGetMoreBtnRedDot;
		Oscillator.Instance.secondEvent -= OnSecondEvent;

        // Item views are disposed but stay in _items, which RefreshItems passes back to the pool.
        foreach (HolidayCarnivalShopItemView item in _items)
        {
            item.Dispose();
        }

    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Clear();
    }
    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        Clear();
    }

    #endregion
	private void OnSecondEvent(int time)
	{
		// Unity's bool check on gameObject is false once it is destroyed, so a late tick does
		// nothing.
		if (gameObject) {
			UpdateTimeLeft ();
		}
	}

    private void OnStoreTopCategoryClick(int index_)
    {
        // Reselecting the category already shown does nothing. Only a different index rebuilds the
        // UI.
        bool change = (_mCurShopCategory != (ENUM_SHOP_CATEGORY) index_);
        if (change)
        {
            _mCurShopCategory = (ENUM_SHOP_CATEGORY)index_;
            RefreushUI();
        }
    }

    private void OnGetMoreClicked() //点这里回：一，如果是在普通货币展示区，那就是去获取免费获取货币数量。二，如果是在特殊货币展示区，那就是打开特殊货币的store界面。
    {
        // In NONE, neither call is made.
        if (_mCurShopCategory == ENUM_SHOP_CATEGORY.NORMAL)
        {
            HolidayCarnivalManager.Instance.GetMoreFreeCurrency();
        }
        else if(_mCurShopCategory == ENUM_SHOP_CATEGORY.SPECIAL)
        {
            HolidayCarnivalManager.Instance.GetMoreBuyCurrency();
        }
    }

    #region redditdot things

    //更换某件商品红点开关状态事件 CallBack
    private void OnRedDotToggleDataChanged(long itemId, bool t_)
    {
        if (t_)
        {
            HolidayCarnivalManager.Instance.AddRedDotItem(_mCurShopCategory, itemId);
        }
        else
        {
            HolidayCarnivalManager.Instance.RemoveRedDotItem(_mCurShopCategory, itemId);
        }
    }

    /// <summary>
    /// Handles manager notices about whether a currency is enough to buy something, ignoring
    /// notices tagged with this dialog's own type. The flag and tab red dot follow v_ for whichever
    /// currency id matches, and if both ids were equal, both would update.
    /// </summary>
    private void OnRedDotVisibleChanged(long currencyId_, bool v_, Type excludeUi)
    {
        if (excludeUi != null && GetType() == excludeUi)
        {
            return;
        }
        if (HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_normalCurrencyInternalId == currencyId_)
        {
            _isNormalCurrencySufficient = v_;
            NGUITools.SetActive(m_normalRedDot, v_);
        }
        if (HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_specialCurrencyInternalId == currencyId_)
        {
            _isSpecialCurrencySufficient = v_;
            NGUITools.SetActive(m_specialRedDot, v_);
        }
    }

    #endregion

    private void RefreushUI()
    {
        // Currency and hint come first, then the items, then the red dots. The last call clears
        // the sufficiency dot for the tab now shown.
        RefreshCurrency();
        RefreshHint();

        RefreshItems();

        RefreshGetMoreBtnRedDot();//输入特殊货币多少，购买特殊货币商品的按钮会显示红点表示现在有免费领取的特殊货币需要领取。
        RefreshCurrencySufficientToBuyRedDot();
    }

    private void OnUserDataUpdate(long userId)
    {
        if (userId == PlayerData.inst.uid)
        {
            RefreshCurrency();
        }
    }

    /// <summary>
    /// Disposes the current views and refills them from the pool with the chosen category's item
    /// states. With zero items the grid is hidden and the old views are left as they are.
    /// </summary>
    private void RefreshItems()
    {
        if(_mCurShopCategory == ENUM_SHOP_CATEGORY.NONE)
        {
            return;
        }
        List<HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState> items = null;
        long currencyId = 0;
        if (_mCurShopCategory == ENUM_SHOP_CATEGORY.NORMAL)
        {
            items = HolidayCarnivalManager.Instance.NormalShopItemDynamicStatus;
            currencyId = HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_normalCurrencyInternalId;
        }
        else
        {
            items = HolidayCarnivalManager.Instance.SpecialShopItemDynamicStatus;
            currencyId = HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_specialCurrencyInternalId;
        }

        int count = items.Count;
        NGUITools.SetActive(_itemGrid.gameObject, count > 0);
        if (count > 0)
        {
            foreach (HolidayCarnivalShopItemView item in _items)
            {
                item.Dispose();
            }
            // SetData below indexes _items up to count - 1, so the pool must leave at least count
            // views.
            _itemPool.GetSpawnCount(count, ref _items);
            for (int i = 0; i < count; i++)
            {
                // Each view gets the category's currency id, its stored red dot state, whether the
                // tab is special, and the toggle callback.
                _items[i].SetData(items[i], currencyId, HolidayCarnivalManager.Instance.IsShopItemRedDot(_mCurShopCategory, items[i].InternalId),
                    ENUM_SHOP_CATEGORY.SPECIAL==_mCurShopCategory, OnRedDotToggleDataChanged);
            }
            _itemGrid.Reposition();
            _itemScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// The tab dot shows whenever unclaimed special currency exists, and the button dot also needs
    /// a tab other than NORMAL. For example, amount 5 on the normal tab turns the tab dot on and
    /// the button dot off.
    /// </summary>
    private void RefreshGetMoreBtnRedDot()
    {
        long amount = DBManager.inst.DB_HolidayCarnival.GetHolidayCarnivalData().GetNonReceivedSpecialCurrencyAmount();
        NGUITools.SetActive(_moreSpecialCurrencyTabRedDot, amount > 0);
        if (_mCurShopCategory == ENUM_SHOP_CATEGORY.NORMAL)
        {
            NGUITools.SetActive(_moreSpecialCurrencyBtnRedDot, false);
        }
        else
        {
            NGUITools.SetActive(_moreSpecialCurrencyBtnRedDot, amount > 0);
        }
    }

    /// <summary>
    /// Viewing a tab counts as seeing its sufficiency dot, so the dot is hidden. If the flag was
    /// set, it is cleared and the touch time is saved, so the save happens once per notice.
    /// </summary>
    private void RefreshCurrencySufficientToBuyRedDot()
    {
        if(_mCurShopCategory == ENUM_SHOP_CATEGORY.NORMAL)
        {
            if (_isNormalCurrencySufficient)
            {
                _isNormalCurrencySufficient = false;
                HolidayCarnivalManager.Instance.SaveTouchSpecialRedDotTimeToDisk();
            }
            NGUITools.SetActive(m_normalRedDot, false);
        }
        else
        {
            if (_isSpecialCurrencySufficient)
            {
                _isSpecialCurrencySufficient = false;
                HolidayCarnivalManager.Instance.SaveTouchSpecialRedDotTimeToDisk();
            }
            NGUITools.SetActive(m_specialRedDot, false);
        }
    }

	private void UpdateTimeLeft()
	{
        // When the show time is over, the tick is unsubscribed first so this handler does not run
        // again, and then all popups and the dialog are closed.
        if (!HCManager.CheckShowTime())
        {
            //该界面已经过了整个活动的时间因此关闭界面。
            Oscillator.Instance.secondEvent -= OnSecondEvent;
            UIManager.inst.CloseAllPopup(null);
            OnCloseButtonPress();
        }
        else
        {
            NGUITools.SetActive(_timeLeftLbl.gameObject, HCManager.CheckShowTime());
            _timeLeftLbl.text = HCManager.GetShowTime();
        }
	}

    /// <summary>
    /// Shows the active category's currency icon and amount. Amounts of zero or less are red, so 0
    /// is red and 1 is white.
    /// </summary>
    private void RefreshCurrency()
    {
        if (_mCurShopCategory == ENUM_SHOP_CATEGORY.NONE)
        {
            return;
        }

        string iconPath = null;
        long amount = 0;
        if (_mCurShopCategory == ENUM_SHOP_CATEGORY.NORMAL)
        {
            BuilderFactory.Instance.Release(_currencyIcon);
            iconPath = GetCurrencyIconName(HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_normalCurrencyInternalId);
            amount = HolidayCarnivalManager.Instance.NormalCurrencyAmount;
        }
        else
        {
            iconPath = GetCurrencyIconName(HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_specialCurrencyInternalId);
            amount = HolidayCarnivalManager.Instance.SpecialCurrencyAmount;
        }

        // A missing item config gives a null path, and then the icon is not rebuilt.
        if(!string.IsNullOrEmpty(iconPath))
        {
            BuilderFactory.Instance.HandyBuild(_currencyIcon, iconPath, null, true, true, string.Empty);
        }
        _currencyCount.text = Utils.FormatThousands(amount.ToString());
        _currencyCount.color = amount > 0 ? Color.white : Color.red;
    }

    private void RefreshHint()
    {
        if (_mCurShopCategory == ENUM_SHOP_CATEGORY.NONE)
        {
            return;
        }

        if (_mCurShopCategory == ENUM_SHOP_CATEGORY.NORMAL)
        {
            _leftHintTxt.text = Utils.XLAT("event_festival_fever_coin_detail");
        }
        else
        {
            _leftHintTxt.text = Utils.XLAT("event_festival_fever_coin_iap_detail");
        }
    }

    /// <summary>
    /// Returns null when the id is not in the item table.
    /// </summary>
    private string GetCurrencyIconName(long currencyInternalId_)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(currencyInternalId_);
        if (info == null)
        {
            return null;
        }
        return info.ImagePath;
    }
}
