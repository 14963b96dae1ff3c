using System;
using System.Collections.Generic;
using System.Globalization;
using Ixnelix;

/// <summary>
/// The store side of the game, on the Ixnelix store. No purchase is ever made through this build's
/// store, so the player is not a paying user.
/// </summary>
public class PaymentManager
{
    private static PaymentManager _instance;

    public static PaymentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PaymentManager();
            }
            return _instance;
        }
    }

    public bool IsOpenConfigMerge;

    /// <summary>The project whose product ids the merged platform table names (setting "project").</summary>
    public string Project = string.Empty;

    /// <summary>The products the store lists: none in this build.</summary>
    public List<IxnelixProduct> ProductList = new List<IxnelixProduct>();

    public bool IsPaidUser
    {
        get { return false; }
    }

    /// <summary>
    /// Buys through the store with the screen blocked until the store answers; onDone says whether
    /// the player paid.
    /// </summary>
    public void BlockBuyProduct(string productId, string payload, string group, Action<bool> onDone)
    {
        UI.UIManager.inst.ShowSystemBlocker("FullScreenWait");
        IxnelixPayment.Instance.BuyProduct(productId, payload, paid =>
        {
            UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
            if (onDone != null)
            {
                onDone(paid);
            }
        });
    }

    public string GetCurrencyCode()
    {
        return RegionInfo.CurrentRegion.ISOCurrencySymbol;
    }

    /// <summary>
    /// The currency of a product's price: the store lists no products in this build, so it is the
    /// player's region currency.
    /// </summary>
    public string GetCurrencyCode(string productId, string payId)
    {
        return GetCurrencyCode();
    }

    /// <summary>The price of a pay id from the price table (iap_price), 0 when it has none.</summary>
    public double GetRealPrice(string productId, string payId)
    {
        ConfigIAPFakePriceInfo info = ConfigManager.inst.DB_IAPPrice.Get(payId);
        return info != null ? info.price : 0;
    }

    public string GetFormattedPrice(string productId, string payId)
    {
        return GetCurrencyCode(productId, payId) + GetRealPrice(productId, payId).ToString("f2", CultureInfo.InvariantCulture);
    }
    /// <summary>Diamonds that a pay id costs (iap_price "diamond"), 0 when it has none.</summary>
    public long GetDiamondPrice(string payId)
    {
        ConfigIAPFakePriceInfo info = ConfigManager.inst.DB_IAPPrice.Get(payId);
        return info != null ? info.diamond : 0;
    }

    public long GetDiamondPrice(IAPMonthCardInfo monthCardInfo)
    {
        return GetDiamondPrice(monthCardInfo.payId);
    }

    public long GetDiamondPrice(IAPGoldInfo goldInfo)
    {
        return GetDiamondPrice(goldInfo.id);
    }

    public long GetDiamondPrice(IAPPackageInfo packageInfo)
    {
        return GetDiamondPrice(packageInfo.pay_id);
    }

    public long GetDiamondPrice(IAPDailyRechargePackage package)
    {
        return GetDiamondPrice(package.payId);
    }

    /// <summary>The struck price beside a package's: its price scaled by the package's discount (percent).</summary>
    public long GetOriginalDiamondPrice(IAPPackageInfo packageInfo)
    {
        return GetDiamondPrice(packageInfo) * packageInfo.discount / 100;
    }

    public long GetOriginalDiamondPrice(IAPDailyRechargePackage package)
    {
        return GetDiamondPrice(package) * package.discount / 100;
    }
}
