/*
 * Shows one march item row with its icon, owned count, name and description, plus a gold price
 * when the item has a shop entry, and picks which action button the player sees. The parent list
 * calls Initialize to bind the four button handlers and SetData to fill the row and store the use
 * callback. It calls Refresh to rebuild the row from the stored item and Dispose to unbind the
 * handlers. Both use buttons pass the item's internal id to the stored callback, so the owner
 * decides whether to use the item or buy and use it.
 */
using DB;
using UnityEngine;

public class Alliance1v1RecallComponent : MonoBehaviour
{
    public UITexture TexIcon;
    public UILabel LabelCount;
    public UILabel LabelName;
    public UILabel LabelDesc;
    public UILabel LabelPrice;
    public UIButton ButtonUse;
    public UIButton ButtonBuyAndUse;
    public UIButton ButtonShop;
    public UIButton ButtonPackage;
    
    /// <summary>
    /// Set by SetData and called with the item's internal id from both ButtonUse and
    /// ButtonBuyAndUse.
    /// </summary>
    private System.Action<long> _callbackUse;
    private ItemStaticInfo _itemInfo;

    public void Initialize()
    {
        UIEventListener.Get(ButtonUse.gameObject).onClick = OnUseClick;
        UIEventListener.Get(ButtonBuyAndUse.gameObject).onClick = OnUseClick;
        UIEventListener.Get(ButtonShop.gameObject).onClick = OnShopClick;
        UIEventListener.Get(ButtonPackage.gameObject).onClick = OnPackageClick;
    }

    public void Dispose()
    {
        UIEventListener.Get(ButtonUse.gameObject).onClick = null;
        UIEventListener.Get(ButtonBuyAndUse.gameObject).onClick = null;
        UIEventListener.Get(ButtonShop.gameObject).onClick = null;
        UIEventListener.Get(ButtonPackage.gameObject).onClick = null;
    }

    public void SetData(long itemID, System.Action<long> callback)
    {
        _itemInfo = ConfigManager.inst.DB_Items.GetItem(itemID);
        _callbackUse = callback;

        long amount = ItemBag.Instance.GetItemCount(_itemInfo.internalId);
        LabelCount.text = amount.ToString();
        LabelName.text = _itemInfo.LocName;
        LabelDesc.text = _itemInfo.LocDescription;

        BuilderFactory.Instance.HandyBuild(TexIcon, _itemInfo.ImagePath, null);

        // With no shop entry the price text is left as it was, but the label is hidden and
        // buy-and-use is disabled just below.
        ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(itemID);
        if (shopInfo != null)
        {
            LabelPrice.text = shopInfo.Price.ToString();
            long gold = PlayerData.inst.userData.currency.gold;
            // The price turns red when the player's gold is below it, e.g. a price of 200 with 150
            // gold.
            LabelPrice.color = gold >= shopInfo.Price ? ColorConstant.White : ColorConstant.Red;
        }

        bool hasPrice = shopInfo != null;
        ButtonBuyAndUse.isEnabled = hasPrice;
        LabelPrice.gameObject.SetActive(hasPrice);

        bool isOneVone = _itemInfo.Type == ItemBag.ItemType.alliance_1v1_marchrecall || _itemInfo.Type == ItemBag.ItemType.alliance_1v1_marchspeed;
        bool isOneVonePermanent = _itemInfo.Type == ItemBag.ItemType.alliance_1v1_marchrecall_permanent || _itemInfo.Type == ItemBag.ItemType.alliance_1v1_marchspeed_permanent;

        // Exactly one of the four buttons is shown. Any owned amount shows Use. With none owned,
        // 1v1 types show Shop, permanent 1v1 types show Package, and every other type shows
        // BuyAndUse.
        Utils.SetActive(ButtonUse.gameObject, amount > 0);
        Utils.SetActive(ButtonBuyAndUse.gameObject, amount <= 0 && !isOneVone && !isOneVonePermanent);
        Utils.SetActive(ButtonShop.gameObject, amount <= 0 && isOneVone);
        Utils.SetActive(ButtonPackage.gameObject, amount <= 0 && isOneVonePermanent);
    }

    public void Refresh()
    {
        // Re-reads the count, price and buttons for the same item and callback. SetData must have
        // run first, because _itemInfo is null before that.
        SetData(_itemInfo.internalId, _callbackUse);
    }

    private void OnUseClick(GameObject go)
    {
        _callbackUse?.Invoke(_itemInfo.internalId);
    }

    private void OnShopClick(GameObject go)
    {
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.CloseDlg();

        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ShopDialog",
           new Alliance1v1ShopDialog.Parameter() { FocusItemID = _itemInfo.internalId },
            true, true, true);
    }

    /// <summary>
    /// 购买礼包
    /// </summary>
    private void OnPackageClick(GameObject go)
    {
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.CloseDlg();
        Utils.ShowMonthlySpecialStore(
            new IAPStoreMonthlySpecialDlg.Parameter
            {
                groupId = null,
                enterSource = null,
                displayType = IAPStoreMonthlySpecialDlg.Parameter.DisplayType.Alliance1v1,
                isFromFirstLoading = false
            });
    }
}
;
