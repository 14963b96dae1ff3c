/*
 * One entry in a carnival shop list, showing the item, its price in the shop's currency, the
 * remaining purchase count and a red-dot toggle. SetData wires the buy button and the toggle,
 * draws the fixed parts once, and subscribes RefreshStatus to the manager's carnival and currency
 * change events. Dispose must be called to remove those subscriptions and release the currency
 * icon. Each status refresh re-reads the entry by item id from the normal or special dynamic list,
 * then recomputes affordability, the buy button state, the colors and the greying.
 */
using System;
using I2.Loc;
using UI;
using UnityEngine;

public class HolidayCarnivalShopItemView : MonoBehaviour
{
    public ItemStaticInfoComponent _itemIcon;
    public UITexture _currencyIcon;
    public UILabel _currencyCount;
    public UIButton _buy;
    public UILabel _leftBuyCount;
    public UIToggle m_toogle;

    /// <summary>
    /// Replaced on every status refresh with the matching entry from the manager's dynamic list.
    /// </summary>
    private HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState _shopInfo;
    private long m_currencyInternalId;
    private bool m_isSpecialShop;

    private readonly Color activeColor = new Color(247.0f/255.0f, 204.0f/255.0f, 1.0f/255.0f);

    private bool m_sufficient;
    private Action<long, bool> OnToggled;
    private bool isRedDot;


    public void SetData(HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState shopItem, long currencyInternalId_, bool isRedDot_, bool isSpecialShop_, Action<long, bool> OnToggled_)
    {
        _buy.onClick.Clear();
        EventDelegate.Add(_buy.onClick, OnBuy);

        // The initial toggle state is set before the new change handler is attached.
        m_toogle.Set(isRedDot_);
        OnToggled = OnToggled_;
        m_toogle.onChange.Clear();
        EventDelegate.Add(m_toogle.onChange, OnRedDotToogled);

        _shopInfo = shopItem;
        m_currencyInternalId = currencyInternalId_;
        m_isSpecialShop = isSpecialShop_;

        RefreshMainUI();
        RefreshStatusUI();

        // SetData adds these handlers each time it runs, so calling it again without Dispose in
        // between subscribes RefreshStatus twice.
        HolidayCarnivalManager.Instance.Tell_DBHolidayCarnivalChanged += RefreshStatus;
        HolidayCarnivalManager.Instance.Tell_DBItemCurrencyChanged += RefreshStatus;
    }

    public void Dispose()
    {
        HolidayCarnivalManager.Instance.Tell_DBHolidayCarnivalChanged -= RefreshStatus;
        HolidayCarnivalManager.Instance.Tell_DBItemCurrencyChanged -= RefreshStatus;
        m_toogle.onChange.Clear();
        BuilderFactory.Instance.Release(_currencyIcon);
        _buy.onClick.Clear();
        m_toogle.validator = null;
        OnToggled = null;
    }

    private void RefreshStatusData()
    {
        if (m_isSpecialShop)
        {
            // The entry is matched by item id, so the list chosen by m_isSpecialShop has to
            // contain this item.
            _shopInfo = HolidayCarnivalManager.Instance.SpecialShopItemDynamicStatus.Find(x => x.InternalId == _shopInfo.InternalId);
        }
        else
        {
            _shopInfo = HolidayCarnivalManager.Instance.NormalShopItemDynamicStatus.Find(x => x.InternalId == _shopInfo.InternalId);
        }
    }

    private void RefreshMainUI()
    {
        // icon
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(_shopInfo.InternalId);
        _itemIcon.SetData(item, _shopInfo.AmountPerUnit, null);

        // 货币
        ItemStaticInfo currencyItemInfo = ConfigManager.inst.DB_Items.GetItem(m_currencyInternalId);
        BuilderFactory.Instance.HandyBuild(_currencyIcon, currencyItemInfo.ImagePath);
        _currencyCount.text = _shopInfo.Price.ToString();
    }

    public void RefreshStatus()
    {
        RefreshStatusData();
        RefreshStatusUI();
    }

    public void RefreshStatusUI()
    {
        // Affordability is checked for one unit. With 30 currency owned and a price of 25 the item
        // is affordable; with 20 it is not.
        m_sufficient = ItemBag.Instance.GetItemCount(m_currencyInternalId) >= _shopInfo.Price; 
        // Buying needs enough currency and a remaining count other than zero, so a negative Left
        // still leaves the button enabled.
        _buy.isEnabled = m_sufficient && _shopInfo.Left != 0;

        var color = m_sufficient ? activeColor : Color.red;
        _currencyCount.color = color;

        // count
        _leftBuyCount.text = Utils.XLAT("id_items_left", 0, _shopInfo.Left);
        _leftBuyCount.color = _shopInfo.Left != 0 ? Color.white : Color.red;

        if (_shopInfo.Left == 0)
        {
            GreyUtility.Grey(_itemIcon.gameObject);
        }
        else
        {
            GreyUtility.Normal(_itemIcon.gameObject);
        }
    }

    void HandleMagicStoreCostInsufficient()
    {
        var description = ScriptLocalization.Get("exchange_magic_store_insufficient_tokens_description",true);
        var title = ScriptLocalization.Get("id_uppercase_insufficient_items",true);
        var confirmBtnLabel = ScriptLocalization.Get("id_uppercase_go_to",true);
        var cancelBtnLabel = ScriptLocalization.Get("id_uppercase_cancel",true);
        System.Action onConfirm = () =>
        {
            UIManager.inst.OpenDlg("MagicSelterDlg");
        };

        UIManager.inst.ShowConfirmationBox(title, description, confirmBtnLabel, cancelBtnLabel, ChooseConfirmationBox.ButtonState.Right, onConfirm);

    }

    public void OnBuy()
    {
        // When the currency suffices, the purchase popup opens with the entry's limit, price,
        // remaining count and ids. Otherwise the manager is asked to get more of this currency.
        if (m_sufficient)
        {
            HolidayCarnivalBuyInfo buyInfo = new HolidayCarnivalBuyInfo();
            buyInfo.Limit = _shopInfo.Limit;
            buyInfo.Price = _shopInfo.Price;
            buyInfo.IsSpecial = m_isSpecialShop;
            buyInfo.ItemInternalId = _shopInfo.InternalId;
            buyInfo.CurrencyInternalId = m_currencyInternalId;
            buyInfo.ItemAmountPerUnit = _shopInfo.AmountPerUnit;
            buyInfo.Left = _shopInfo.Left;

            HolidayCarnivalStorePurchasePopup.Parameter param = new HolidayCarnivalStorePurchasePopup.Parameter();
            param.shopInfo = buyInfo;
            UIManager.inst.OpenPopup("HolidayCarnivalStorePurchasePopup", param);
        }
        else
        {
            HolidayCarnivalManager.Instance.GetMoreCurrency(m_currencyInternalId);
        }
    }

    private void OnRedDotToogled()
    {
        if (OnToggled != null)
        {
            // Reports the item id and the toggle's new value to the callback given to SetData.
            OnToggled(_shopInfo.InternalId, m_toogle.value);
        }
    }
}
