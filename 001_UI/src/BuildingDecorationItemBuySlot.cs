/*
 * Shows one display item that can be bought, with its icon, owned count, name and description, and
 * the button that fits how the player can get it. SetData stores the main info, draws the row and
 * subscribes to item data events, so the count and buttons refresh when that item changes or is
 * removed; ClearData unsubscribes. Each click handler first checks the stronghold level against
 * the item's required level. It then uses the item, buys and uses it through the shop, or buys it
 * through an in-app purchase path.
 */
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class BuildingDecorationItemBuySlot : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UILabel _labelItemCount;
    [SerializeField] private UILabel _labelItemName;
    [SerializeField] private UILabel _labelItemDescription;
    [SerializeField] private UIButton _buttonUse;
    [SerializeField] private UIButton _buttonBuyAndUse;
    [SerializeField] private UIButton _buttonBuy;
    [SerializeField] private UILabel _labelBuyPrice;

    private CastleDisplayMainInfo _mainInfo;
    /// <summary>
    /// Filled by UpdateUI. IsLevelSatisfied reads RequireLev from it, so the level check passes
    /// while it is still null.
    /// </summary>
    private ItemStaticInfo itemStaticInfo;

    public void SetData(CastleDisplayMainInfo mainInfo)
    {
        _mainInfo = mainInfo;
        UpdateUI();
        AddEventHandler();
    }

    public void ClearData()
    {
        RemoveEventHandler();
    }

    private void UpdateUI()
    {
        if (_mainInfo == null)
        {
            return;
        }
        UpdateButtonStatus();
        itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(_mainInfo.itemId);
        if (itemStaticInfo != null)
        {
            _itemIcon.SetData(_mainInfo.itemId, string.Empty, true, 0);
            _labelItemCount.text = "x" + GetItemCount().ToString();
            _labelItemName.text = itemStaticInfo.LocName;
            _labelItemDescription.text = itemStaticInfo.LocDescription;
        }
    }

    private long GetItemCount()
    {
        if (_mainInfo != null)
        {
            return ItemBag.Instance.GetItemCount(_mainInfo.itemId);
        }
        return 0;
    }

    /// <summary>
    /// Final button state: when the item is held, only Use shows and it is enabled. With none held,
    /// sourceType "shop" shows only Buy and Use, and "iap_special" or "iap_package" shows only Buy.
    /// Any other source shows Use with isEnabled false.
    /// </summary>
    private void UpdateButtonStatus()
    {
        long itemCount = GetItemCount();
        if (itemCount > 0)
        {
            NGUITools.SetActive(_buttonUse.gameObject, true);
            NGUITools.SetActive(_buttonBuyAndUse.gameObject, false);
            NGUITools.SetActive(_buttonBuy.gameObject, false);
            _buttonUse.isEnabled = true;
        }
        else
        {
            NGUITools.SetActive(_buttonUse.gameObject, false);
            NGUITools.SetActive(_buttonBuyAndUse.gameObject, _mainInfo.sourceType == "shop");
            NGUITools.SetActive(_buttonBuy.gameObject, IsBuyButtonAvailable);
            if(_mainInfo.sourceType == "shop")
            {
                NGUITools.SetActive(_buttonUse.gameObject, false);
                NGUITools.SetActive(_buttonBuyAndUse.gameObject, true);
                NGUITools.SetActive(_buttonBuy.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(_buttonUse.gameObject, !IsBuyButtonAvailable);
                NGUITools.SetActive(_buttonBuyAndUse.gameObject, false);
                NGUITools.SetActive(_buttonBuy.gameObject, IsBuyButtonAvailable);
            }
            _buttonUse.isEnabled = false;
        }

        // The price label is refreshed only when the source names shop data that exists; otherwise
        // it keeps its earlier text.
        if (!string.IsNullOrEmpty(_mainInfo.source))
        {
            var shopItem = ConfigManager.inst.DB_Shop.GetShopData(_mainInfo.source);
            if (shopItem != null)
            {
                _labelBuyPrice.text = ItemBag.Instance.GetShopItemPrice(shopItem.internalId).ToString();
            }
        }
    }

    /// <summary>
    /// Compares the stronghold level with the item's RequireLev. Below it, a toast shows the
    /// required level as parameter "0" and the action is refused. Example: RequireLev 10 with
    /// stronghold level 8 shows the toast and returns false.
    /// </summary>
    private bool IsLevelSatisfied()
    {
        var pass = true;
        if (itemStaticInfo!=null && PlayerData.inst.CityData.mStronghold.mLevel < itemStaticInfo.RequireLev)
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", itemStaticInfo.RequireLev.ToString());
            UIManager.inst.toast.Show(ScriptLocalization.GetWithPara("toast_appearance_stronghold_level", para, true), null, 3f, false);
            pass = false;
        }
        return pass;
    }

    public void OnUseButtonClick()
    {
        if (!IsLevelSatisfied()) return;
        var useItem = ItemBaseUse.Create(_mainInfo.itemId, false);
        // The callback returns to the previous dialog without looking at ret.
        useItem.UseItem((bool ret, object data)=>
        {
            UIManager.inst.BackToPreDlg(null, null);
        });
    }

    public void OnBuyAndUseButtonClick()
    {
        if (string.IsNullOrEmpty(_mainInfo.source))
        {
            return;
        }
        if (!IsLevelSatisfied()) return;
        ShopStaticInfo shopItem = ConfigManager.inst.DB_Shop.GetShopData(_mainInfo.source);
        if (shopItem != null)
        {
            int price = ItemBag.Instance.GetShopItemPrice(shopItem.internalId);
            // The price is checked against Currency before any request. If the price is higher,
            // the click is traced, the not-enough-gold tip is shown and nothing is bought.
            if (price > PlayerData.inst.hostPlayer.Currency)
            {
                OperationTrace.TraceClickGetMoreButton(name);
                Utils.ShowNotEnoughGoldTip();
                return;
            }
            // One unit is bought and used with no result callbacks, and the previous dialog is
            // restored right after the call.
            ItemBag.Instance.BuyAndUseShopItem(shopItem.internalId, 1L, null, null);
            UIManager.inst.BackToPreDlg(null, null);
        }
    }
    public bool IsBuyButtonAvailable
    {
        get
        {
            // Only these two source types lead into the in-app purchase paths of OnBuyButtonClick.
            return (_mainInfo.sourceType == "iap_special" || _mainInfo.sourceType == "iap_package");
        }
    }
    public void OnBuyButtonClick()
    {  
        if (!IsLevelSatisfied()) return;
        if (_mainInfo.sourceType == "iap_special")
        {
            var info = ConfigManager.inst.DB_IapSpecial.Get(_mainInfo.source);
            if (info != null && info.ItemInfo != null)
            {
                // The purchase starts only if a store package exists for the item's iap id;
                // otherwise a "package not shown" toast appears.
                IAPStorePackage package = Utils.GetIapPackageByGroupId(info.ItemInfo.iapID);
                if (package == null)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_package_not_shown"), null, 3f, true);
                    return;
                }
                IAPStorePackagePayload.Instance.BuySpecialProduct(info.internalId, info.ProductId, info.id, info.IapGroupName, ()=> {
                });
            }
        }
        else if (_mainInfo.sourceType == "iap_package")
        {
            var info = ConfigManager.inst.DB_IAPPackageGroup.Get(_mainInfo.source);
            OperationTrace.TraceClickGetMoreButton(name);
            if(info == null)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_package_not_shown"), null, 3f, true);
                return;
            }
            var package = Utils.GetIapPackageByGroupId(info.internalId);
            if (package == null)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_package_not_shown"), null, 3f, true);
                return;
            }
            // For package groups the in-app store opens on that group instead of buying directly.
            Utils.ShowIAPStore(new IAPStoreDialog.Parameter(){ groupId = info.internalId.ToString() });
        }
    }

    private void AddEventHandler()
    {
        // Removing before adding keeps a single subscription even if SetData runs more than once
        // on the same slot.
        DBManager.inst.DB_Item.onDataChanged -=  OnItemDataChange;
        DBManager.inst.DB_Item.onDataChanged +=  OnItemDataChange;
        DBManager.inst.DB_Item.onDataRemoved -=  OnItemDataChange;
        DBManager.inst.DB_Item.onDataRemoved +=  OnItemDataChange;
    }
    
    private void RemoveEventHandler()
    {
        DBManager.inst.DB_Item.onDataChanged -=  OnItemDataChange;
        DBManager.inst.DB_Item.onDataRemoved -= OnItemDataChange;
    }

    /// <summary>
    /// Both the changed and the removed events arrive here, and only changes to this slot's item
    /// redraw it.
    /// </summary>
    private void OnItemDataChange(long itemId)
    {
        if (_mainInfo != null && _mainInfo.itemId == itemId)
        {
            UpdateUI();
        }
    }
}
