/*
 * OnShow reads the shop entry named by the parameter to show the item's name and price. OnClickBuy
 * sends Item:buy for one of it, and on success closes the popup only when closeSelf is set.
 */
using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// Popup that buys a shop item for gold (the "get more" button of a required resource row).
/// </summary>
public class ItemUseOrBuyPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public enum Type
        {
            BuyItem,
        }

        public long shop_id;
        public Type type;
        public IAPStorePackage IAPpackage;
        public bool closeSelf;
    }

    public UILabel itemName;
    public UILabel price;

    private Parameter _param;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter;
        ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(_param.shop_id);
        // A missing shop row or item row shows an empty name, and the price then reads 0.
        itemName.text = shopInfo != null && shopInfo.ItemInfo != null ? Utils.XLAT(shopInfo.ItemInfo.Loc_Name_Id) : string.Empty;
        price.text = ItemBag.Instance.GetShopItemPrice(_param.shop_id).ToString();
    }

    public void OnClickBuy()
    {
        Hashtable postData = new Hashtable();
        // Only shop_id and amount are sent; type and IAPpackage are not read by this popup.
        postData["shop_id"] = _param.shop_id;
        postData["amount"] = 1;
        MessageHub.inst.GetPortByAction("Item:buy").SendRequest(postData, (ok, data) =>
        {
            if (ok && _param.closeSelf)
            {
                OnClickCloseBtn();
            }
        }, true);
    }
}
