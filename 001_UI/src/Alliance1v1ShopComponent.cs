/*
 * Shows one entry of the alliance 1v1 coin shop and controls its buy button. Init binds the static
 * shop info and the click handler. SetData recounts how many the player has already bought and
 * checks whether coin or stock runs short. A click either shows a toast for the shortage or opens
 * the quantity popup, passing the bought count.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Alliance1v1ShopComponent : MonoBehaviour
{
    public UILabel LabelName;
    public UILabel LabelDesc;
    public UILabel LabelCount;
    public UITexture TexIcon;
    public UITexture TexFrame;
    public UIButton ButtonBuy;
    public UILabel LabelCost;

    public Alliance1v1ShopInfo ShopInfo { get; private set; }

    private bool _lackOfAmount = false;
    private bool _lackOfCoin = false;
    /// <summary>
    /// Count already bought for this item, read from the alliance data; it is 0 when the item has
    /// no entry there.
    /// </summary>
    private long _saleAmount = 0;

    public void Init(Alliance1v1ShopInfo shopInfo)
    {
        ShopInfo = shopInfo;

        LabelName.text = ShopInfo.ItemInfo.LocName;
        LabelName.color = EquipmentManager.Instance.GetColorWithQuality(ShopInfo.ItemInfo.Quality);
        LabelDesc.text = ShopInfo.ItemInfo.LocDescription;
        LabelCost.text = ShopInfo.CostCoin.ToString();

        BuilderFactory.Instance.HandyBuild(TexIcon, ShopInfo.ItemInfo.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(TexFrame, ShopInfo.ItemInfo.QualityImagePath, null);

        UIEventListener.Get(ButtonBuy.gameObject).onClick = OnBuyClick;
    }

    public void Dispose()
    {
        UIEventListener.Get(ButtonBuy.gameObject).onClick = null;
    }

    public void SetData()
    {
        Dictionary<long, long> itemAmounts = PlayerData.inst.allianceData.avaItemSaleAmount;
        _saleAmount = itemAmounts.ContainsKey(ShopInfo.ItemID) ? itemAmounts[ShopInfo.ItemID] : 0;

        // A SaleAmount of 0 or less means no limit. With a SaleAmount of 5 and 5 bought, the entry
        // is sold out.
        _lackOfAmount = ShopInfo.SaleAmount > 0 && _saleAmount >= ShopInfo.SaleAmount;
        _lackOfCoin = PlayerData.inst.allianceData.avaCoin < ShopInfo.CostCoin;

        if (ShopInfo.SaleAmount > 0)
        {
            // Clamped at zero so a bought count above the limit never shows a negative remainder,
            // e.g. a limit of 3 with 4 bought gives 0.
            long left = Math.Max(ShopInfo.SaleAmount - _saleAmount, 0);
            LabelCount.text = Utils.XLAT("event_alliance_fight_shop_item_left", "0", left.ToString());
            LabelCount.color = _lackOfAmount ? ColorConstant.Red : ColorConstant.White;
        }
        else
        {
            LabelCount.text = string.Empty;
        }

        LabelCost.color = _lackOfCoin ? ColorConstant.Red : ColorConstant.Green;
    }

    private void OnBuyClick(GameObject go)
    {
        // Coin is checked before stock, so an entry short of both shows the coin toast.
        if (_lackOfCoin)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_exchange_failed"), null, 3f, false);
            return;
        }
        if (_lackOfAmount)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_exchange_surplus_not_enough"), null, 3f, false);
            return;
        }

        UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1ShopSelectPopup",
            new Alliance1v1ShopSelectPopup.Parameter { ShopInfo = ShopInfo, SaleAmount = _saleAmount });
    }
}
