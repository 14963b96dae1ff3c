/*
 * OnCreate hooks the buy button once. OnShow fills the labels from the product and any override
 * texts, and it shows nothing when no product is given. Buy hands the product's ids to
 * IAPStorePackagePayload, with a callback that closes this popup.
 */
using UI;

/// <summary>
/// Offers one special product (IapSpecialInfo): its name, description, item and price; Buy pays
/// for it through the store and closes the popup once paid.
/// </summary>
public class DragonPhantomUsePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public IapSpecialInfo iapInfo;
        public string title;
        public string description;
    }

    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel countLabel;
    public UILabel priceLabel;
    public UIButton buyButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(buyButton.onClick, OnBuyClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing parameter becomes an empty one, so iapInfo is null and the labels stay as they
        // were.
        _param = orgParam as Parameter ?? new Parameter();
        IapSpecialInfo info = _param.iapInfo;
        if (info == null)
            return;
        // A given title or description replaces the product's localized text.
        titleLabel.text = _param.title ?? Utils.XLAT(info.name);
        // For "fortune_herald" products, the description is localized with the item count as its
        // parameter.
        descriptionLabel.text = _param.description ?? (info.type == "fortune_herald"
            ? Utils.XLATParam(info.description, info.ItemCount) : Utils.XLAT(info.description));
        countLabel.text = info.ItemCount.ToString();
        priceLabel.text = PaymentManager.Instance.GetFormattedPrice(info.ProductId, info.payId);
    }

    public void OnBuyClick()
    {
        IapSpecialInfo info = _param != null ? _param.iapInfo : null;
        if (info == null)
            return;
        // The popup ID is captured in a local, and that id is what the purchase callback closes.
        int id = ID;
        IAPStorePackagePayload.Instance.BuySpecialProduct(info.internalId, info.ProductId, info.id, info.IapGroupName, () => UIManager.inst.ClosePopup(id));
    }
}
