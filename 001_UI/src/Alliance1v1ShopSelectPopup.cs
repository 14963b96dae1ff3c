/*
 * Lets the player choose how many of one alliance 1v1 shop item to exchange for alliance coin.
 * OnShow caps the slider by the count the player can afford and the stock that remains, and moving
 * the slider updates the shown cost. The buy button sends the exchange request and closes the
 * popup straight away without waiting for the reply. A successful reply shows a toast and posts a
 * chat message.
 */
using System;
using System.Collections;
using DB;
using UI;
using UnityEngine;

public class Alliance1v1ShopSelectPopup : UI.Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public Alliance1v1ShopInfo ShopInfo;
        public long SaleAmount;
    }

    public UILabel LabelName;
    public UILabel LabelDesc;
    public UITexture TexIcon;
    public UITexture TexFrame;
    public MultiinputSlider Slider;
    public UIButton ButtonBuy;
    public UILabel LabelCost;

    private Alliance1v1ShopInfo _shopInfo;
    private long _saleAmount;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter p = orgParam as Parameter;
        _shopInfo = p.ShopInfo;
        _saleAmount = p.SaleAmount;

        LabelName.text = _shopInfo.ItemInfo.LocName;
        LabelName.color = EquipmentManager.Instance.GetColorWithQuality(_shopInfo.ItemInfo.Quality);
        LabelDesc.text = _shopInfo.ItemInfo.LocDescription;

        long coin = PlayerData.inst.allianceData.avaCoin;
        long buyCount = 0;
        // The upper bound is the smaller of what the coin buys and what stock remains, e.g. 1000
        // coin at a cost of 300, with a limit of 5 and 3 bought, gives min(3, 2) = 2. With no
        // limit, only the coin counts.
        if (_shopInfo.SaleAmount > 0)
        {
            long left = Math.Max(_shopInfo.SaleAmount - _saleAmount, 0);
            buyCount = Math.Min(coin / _shopInfo.CostCoin, left);
        }
        else
        {
            buyCount = coin / _shopInfo.CostCoin;
        }
        Slider.SetValueRange(1, buyCount);
        Slider.OnValueChanged = OnSliderValueChanged;
        // The cost reads 0 until the slider first reports a value.
        LabelCost.text = "0";

        BuilderFactory.Instance.HandyBuild(TexIcon, _shopInfo.ItemInfo.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(TexFrame, _shopInfo.ItemInfo.QualityImagePath, null);

        UIEventListener.Get(ButtonBuy.gameObject).onClick = OnBuyClick;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        Slider.OnValueChanged = null;
        UIEventListener.Get(ButtonBuy.gameObject).onClick = null;
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// Cost is the quantity times the unit coin price, e.g. 4 at 25 shows 100.
    /// </summary>
    private void OnSliderValueChanged(long val)
    {
        LabelCost.text = (val * _shopInfo.CostCoin).ToString();
    }

    private void OnBuyClick(GameObject go)
    {
        if (Slider.CurrentValue <= 0)
        {
            return;
        }

        // Name and count are captured now because the reply arrives after the popup has closed.
        string itemName = _shopInfo.ItemInfo.LocName;
        long count = Slider.CurrentValue;

        Hashtable data = Utils.Hash("uid", PlayerData.inst.uid,
            "iItem", _shopInfo.ItemID,
            "count", Slider.CurrentValue);
        RequestManager.inst.SendRequest("Ava:exchangeItem", data, (ret, d) =>
        {
            if (ret)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_exchange_complete"), null, 3f, false);
                
                ChatMessageManager.SendAlliance1v1Exchange(itemName, count);
            }
        });
        UIManager.inst.ClosePopup(ID);
    }
}
;
