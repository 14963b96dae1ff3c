/*
 * Init hooks the buy button once; SetData binds a package and its callbacks, then redraws. Dispose
 * unhooks the button and drops the package. A click buys through
 * IAPStorePackagePayload.BuyProduct. It tells the owner before the purchase starts and, only when
 * the payment succeeds, afterwards with the group's and the package's internal ids.
 */
using System;

/// <summary>
/// A package tile of the store's lists: the package's name, price and purchases left; its buy
/// button buys the package (onPurchaseBegin before, onPurchaseEnd(group, package) after a purchase),
/// its detail button reports onViewDetail.
/// </summary>
public class IAPStorePackageRenderer : IAPStoreRenderer
{
    public UILabel nameLabel;
    public UILabel priceLabel;
    public UILabel leftCountLabel;
    public UIButton buyButton;

    private IAPStorePackage _package;
    private Action _onPurchaseBegin;
    private Action<long, long> _onPurchaseEnd;
    private Action _onViewDetail;

    public void Init()
    {
        EventDelegate.Add(buyButton.onClick, OnBuyClicked);
    }

    public void SetData(IAPStorePackage package, Action onPurchaseBegin, Action<long, long> onPurchaseEnd, Action onViewDetail)
    {
        _package = package;
        _onPurchaseBegin = onPurchaseBegin;
        _onPurchaseEnd = onPurchaseEnd;
        _onViewDetail = onViewDetail;
        UpdateUI();
    }

    public override void UpdateUI()
    {
        if (_package == null)
            return;
        nameLabel.text = Utils.XLAT(_package.group.name);
        // With no price info, the price shows empty.
        priceLabel.text = _package.priceInfo != null ? _package.priceInfo.price.ToString() : string.Empty;
        leftCountLabel.text = _package.LeftPurchaseCount.ToString();
        buyButton.isEnabled = _package.CanPurchase;
    }

    public override void Dispose()
    {
        EventDelegate.Remove(buyButton.onClick, OnBuyClicked);
        _package = null;
    }

    public void OnBuyClicked()
    {
        // After Dispose, or before SetData, a click does nothing.
        if (_package == null)
            return;
        // The package is copied to a local so the success callback reports the package that was
        // clicked, even if SetData or Dispose changes the field before the payment ends.
        IAPStorePackage package = _package;
        if (_onPurchaseBegin != null)
            _onPurchaseBegin();
        IAPStorePackagePayload.Instance.BuyProduct(package.package.productId, package.id, package.group_id, () =>
        {
            if (_onPurchaseEnd != null)
                _onPurchaseEnd(package.group.internalId, package.package.internalId);
        });
    }

    public void OnDetailClicked()
    {
        if (_onViewDetail != null)
            _onViewDetail();
    }
}
