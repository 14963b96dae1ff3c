/*
 * Fills one row of a march speed-up item list and handles its three buttons. Initialize must run
 * first: it reads ItemID, looks up the item config, counts how many the bag holds and stores the
 * use callback, and every click handler relies on the info it stores. With a positive count only
 * the use button shows. With none, the shop or the package button shows, depending on which of the
 * two item types this is.
 */
using UI;
using UnityEngine;

public class Alliance1v1MarchSpeedUpItemRenderer : MonoBehaviour
{
    public UITexture TexIcon;
    public UILabel LabelCount;
    public UILabel LabelName;
    public UILabel LabelDesc;
    public UIButton ButtonUse;
    public UIButton ButtonShop;
    public UIButton ButtonPackage;

    public string ItemID;

    ItemStaticInfo _itemInfo;

    System.Action<long> _callbackUse;

    public void Initialize(System.Action<long> callbackUse)
    {
        _callbackUse = callbackUse;
        // ItemID must already be set when this runs. The item info is kept so the click handlers
        // can use it.
        _itemInfo = ConfigManager.inst.DB_Items.GetItem(ItemID);

        long num = ItemBag.Instance.GetItemCount(_itemInfo.internalId);

        LabelName.text = _itemInfo.LocName;
        LabelDesc.text = _itemInfo.LocDescription;
        LabelCount.text = num.ToString();
        BuilderFactory.Instance.HandyBuild(TexIcon, _itemInfo.ImagePath, null, true, true, string.Empty);
        ButtonUse.gameObject.SetActive(num > 0);
        // At zero count, an item of any other type shows none of the three buttons.
        ButtonShop.gameObject.SetActive(num <= 0 && _itemInfo.Type == ItemBag.ItemType.alliance_1v1_marchspeed);
        ButtonPackage.gameObject.SetActive(num <= 0 && _itemInfo.Type == ItemBag.ItemType.alliance_1v1_marchspeed_permanent);
    }

    public void OnUseClick()
    {
        if (_callbackUse != null)
        {
            // The callback receives the item's internal id, not the ItemID string.
            _callbackUse(_itemInfo.internalId);
        }
    }
    public void OnShopClick()
    {
        // Both the shop and package clicks close every open popup before opening their dialog. The
        // shop is told to focus on this item.
        UIManager.inst.CloseAllPopup(null);
        UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ShopDialog", new Alliance1v1ShopDialog.Parameter
        {
            FocusItemID = _itemInfo.internalId
        }, true, true, true);
    }
    public void OnPackageClick()
    {        
        UIManager.inst.CloseAllPopup(null);
        Utils.ShowMonthlySpecialStore(new IAPStoreMonthlySpecialDlg.Parameter
        {
            groupId = null,
            enterSource = null,
            displayType = IAPStoreMonthlySpecialDlg.Parameter.DisplayType.Alliance1v1,
            isFromFirstLoading = false,
        });
    }
}
