/*
 * Row for a special in-app offer, showing its icon, localized name, description and price, and
 * either a buy button or a use button. Buying opens a popup carrying the offer. Using spends one
 * of the offer's items and then returns to the previous dialog.
 */
using UnityEngine;
using UI;

public class IAPSpecialItem : MonoBehaviour
{
    public UITexture iconTexture;
    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel amountLabel;
    public UIButton buyBtn;
    public UILabel moneyLabel;
    public UIButton useBtn;

    private IapSpecialInfo _iapSpecialInfo;

    public void SetData(IapSpecialInfo iapSpecialInfo,bool isShowUse)
    {
        _iapSpecialInfo = iapSpecialInfo;
        BuilderFactory.Instance.HandyBuild(iconTexture, iapSpecialInfo.ImagePath,null,true,false);
        amountLabel.text = iapSpecialInfo.ItemCount.ToString();
        NGUITools.SetActive(amountLabel.gameObject,false);
        nameLabel.text = Utils.XLAT(iapSpecialInfo.name);
        switch (iapSpecialInfo.type)
        {
            // Only the fortune_herald type inserts the item count into its description; every
            // other type uses the plain localized text.
            case "fortune_herald":
                descLabel.text = Utils.XLATParam(iapSpecialInfo.description, iapSpecialInfo.ItemCount);
                break;
            default:
                descLabel.text = Utils.XLAT(iapSpecialInfo.description);
                break;
        }
        moneyLabel.text = Utils.XLAT("id_uppercase_buy")+PaymentManager.Instance.GetFormattedPrice(iapSpecialInfo.ProductId,iapSpecialInfo.payId);
        
        bool hasEgg = false;
        if (iapSpecialInfo.ItemInfo != null)
        {
            hasEgg = ItemBag.Instance.GetItemCount(iapSpecialInfo.ItemInfo.internalId) > 0;
        }
        
        // The use button replaces the buy button only when use is requested and the player owns at
        // least one of the offer's items. In every other case the buy button is shown.
        NGUITools.SetActive(buyBtn.gameObject, !isShowUse || !hasEgg);
        NGUITools.SetActive(useBtn.gameObject, isShowUse && hasEgg);
    }

    public void OnClickBuyBtn()
    {
        DragonPhantomUsePopup.Parameter parameter = new DragonPhantomUsePopup.Parameter();

        parameter.iapInfo = _iapSpecialInfo;

        UIManager.inst.OpenPopup("Dragon/DragonPhantomUsePopup",parameter);
    }

    public void OnClickUseBtn()
    {
        ItemBag.Instance.UseItem(_iapSpecialInfo.ItemInfo.internalId, 1, null, (ret, data) =>
        {
            UIManager.inst.BackToPreDlg(null,null);
        });
    }
}
