/*
 * Popup that lets the player choose how many units of a carnival shop item to buy. On open it
 * takes the buy info from the parameter and computes the largest affordable and allowed count,
 * which bounds the slider. It also shows the item and the currency. The slider keeps the chosen
 * count and its total cost. Pressing exchange sends a buy request for that count; the callback
 * plays the reward animation for the count times the amount per unit and then closes the popup.
 */
using System;
using I2.Loc;
using UI;
using UnityEngine;

public class HolidayCarnivalStorePurchasePopup : Popup
{
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UILabel _labelMaxBuyCount;
    [SerializeField] private UILabel _labelItemCount;
    [SerializeField] private UILabel _labelItemDescription;
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UITexture _currencyIcon;
    [SerializeField] private UILabel _currencyCount;
    [SerializeField] private UIButton _buttonExchange;
    [SerializeField] private MultiinputSlider _slider;

    /// <summary>
    /// Kept from the last opening when a new opening passes no parameter of this type.
    /// </summary>
    private HolidayCarnivalBuyInfo _shopInfo;
    private long _exchangeCount;

    private long CurrencyCount
    {
        get { return ItemBag.Instance.GetItemCount(_shopInfo.CurrencyInternalId); }
    }


    public class Parameter : PopupParameter
    {
        public HolidayCarnivalBuyInfo shopInfo;
    }


    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        _buttonExchange.onClick.Clear();
        EventDelegate.Add(_buttonExchange.onClick, OnExchangePressed);

        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _shopInfo = param.shopInfo;
        }

        // A price of zero or less skips the bounds, which avoids a division by zero, and leaves
        // the slider and button as they were.
        if (_shopInfo != null && _shopInfo.Price > 0)
        {
            // The maximum is the smallest of what the currency pays for, the purchase limit and
            // any non-negative remaining counts. For example, 100 currency at price 15 gives 6, a
            // limit of 5 lowers it to 5, and a left count of 3 lowers it to 3.
            long allowBuyCount = CurrencyCount / _shopInfo.Price;
            allowBuyCount = Math.Min(allowBuyCount, _shopInfo.Limit);
            if (_shopInfo.Left >= 0)
                allowBuyCount = Math.Min(allowBuyCount,_shopInfo.Left);

            long leftCount = HolidayCarnivalManager.Instance.GetShopItemLeftCount(_shopInfo.ItemInternalId);
            if (leftCount >= 0)
            {
                allowBuyCount = Math.Min(allowBuyCount, leftCount);
            }

            _slider.OnValueChanged += OnSliderValueChanged;
            _slider.SetValueRange(1, allowBuyCount);
            _slider.CurrentValue = 1;
            _labelMaxBuyCount.text = string.Format("/{0}", allowBuyCount.ToString());
            // The button stays enabled for a shop left count of -1 and for any positive count.
            _buttonExchange.isEnabled = (leftCount > 0 || leftCount == -1);
        }

        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        _buttonExchange.onClick.Clear();
    }

    public void OnSliderValueChanged(long value)
    {
        if(_shopInfo == null)
            return;

        _exchangeCount = value;
        _currencyCount.text = (_exchangeCount * _shopInfo.Price).ToString();
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnExchangePressed()
    {
        if (_shopInfo == null)
        {
            return;
        }

        // The button is disabled on sending, so repeated presses do not send more requests.
        _buttonExchange.isEnabled = false;
        HolidayCarnivalManager.Instance.SendRequestBuy(_shopInfo.ItemInternalId, _exchangeCount, _shopInfo.IsSpecial, OnBuyCallBack);
    }

    private void OnBuyCallBack()
    {
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(_shopInfo.ItemInternalId);

        ItemRewardInfo.Data data = new ItemRewardInfo.Data();
        data.icon = itemStaticInfo.ImagePath;
        data.count = _exchangeCount * _shopInfo.ItemAmountPerUnit;

        RewardsCollectionAnimator.Instance.Clear();
        RewardsCollectionAnimator.Instance.items.Add(data);
        RewardsCollectionAnimator.Instance.CollectItems();

        OnClosePressed();
    }

    void UpdateUI()
    {
        if(_shopInfo == null)
            return;

        _itemIcon.SetData(_shopInfo.ItemInternalId, string.Empty);
        _labelItemCount.text = string.Format("x{0}", _shopInfo.ItemAmountPerUnit.ToString());

        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(_shopInfo.ItemInternalId);
        if (itemStaticInfo != null)
        {
            _labelTitle.text = itemStaticInfo.LocName;
            _labelItemDescription.text = itemStaticInfo.LocDescription;
        }

        ItemStaticInfo currencyItemInfo = ConfigManager.inst.DB_Items.GetItem(_shopInfo.CurrencyInternalId);
        BuilderFactory.Instance.HandyBuild(_currencyIcon, currencyItemInfo.ImagePath);
    }
}
