/*
 * Price button that shows the diamond cost of a product and puts the purchase behind a balance
 * check and a confirmation. Each SetData overload asks PaymentManager for the price of its product
 * kind, keeps it in _price and stores the callback; packages and daily recharges also show an
 * original price. OnClicked sends players short of diamonds to a message box offering web payment,
 * and otherwise opens the confirm popup, whose confirm runs the stored callback.
 */
using I2.Loc;
using UnityEngine;

public class DiamondPriceItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelOriginalPrice;
    [SerializeField]
    private UILabel _labelCurrentPrice;
    
    private System.Action _clickCallback;

    /// <summary>
    /// Set only when the current price label exists; otherwise it keeps its last value, starting at
    /// 0, and OnClicked compares against that.
    /// </summary>
    private long _price;

    /// <summary>
    /// Formats the price with thousands separators and colors it red when the balance is below it;
    /// for example a price of 1500 with 1200 diamonds shows red, while an equal balance stays
    /// uncolored.
    /// </summary>
    private string FormatCurrentPrice(long price)
    {
        string text = Utils.FormatThousands(price.ToString());
        if (PlayerData.inst.userData.currency.diamond < price)
        {
            text = ColorConstant.FormatWithColor(text, ColorConstant.Red);
        }
        return text;
    }

    public void SetData(string payId, System.Action callback)
    {
        if(this._labelCurrentPrice)
        {
            _price = PaymentManager.Instance.GetDiamondPrice(payId);
            _labelCurrentPrice.text = FormatCurrentPrice(_price);
        }
        _clickCallback = callback;
    }

    public void SetData(IAPMonthCardInfo monthCardInfo, System.Action clickCallback)
    {
        if (this._labelCurrentPrice)
        {
            _price = PaymentManager.Instance.GetDiamondPrice(monthCardInfo);
            _labelCurrentPrice.text = FormatCurrentPrice(_price);
        }
        _clickCallback = clickCallback;
    }

    public void SetData(IAPGoldInfo iapGoldInfo, System.Action clickCallback)
    {
        if(this._labelCurrentPrice)
        {
            _price = PaymentManager.Instance.GetDiamondPrice(iapGoldInfo);
            _labelCurrentPrice.text = FormatCurrentPrice(_price);
        }
        _clickCallback = clickCallback;
    }

    public void SetData(IAPPackageInfo iapPackageInfo, System.Action clickCallback)
    {
        if (this._labelOriginalPrice)
        {
            long originalPrice = PaymentManager.Instance.GetOriginalDiamondPrice(iapPackageInfo);
            _labelOriginalPrice.text = Utils.FormatThousands(originalPrice.ToString());
        }

        if(this._labelCurrentPrice)
        {
            _price = PaymentManager.Instance.GetDiamondPrice(iapPackageInfo);
            _labelCurrentPrice.text = FormatCurrentPrice(_price);
        }
        _clickCallback = clickCallback;
    }

    public void SetData(IAPDailyRechargePackage dailyRechargePackage, System.Action clickCallback)
    {
        if (this._labelOriginalPrice)
        {
            long originalPrice = PaymentManager.Instance.GetOriginalDiamondPrice(dailyRechargePackage);
            _labelOriginalPrice.text = Utils.FormatThousands(originalPrice.ToString());
        }

        if (this._labelCurrentPrice)
        {
            _price = PaymentManager.Instance.GetDiamondPrice(dailyRechargePackage);
            _labelCurrentPrice.text = FormatCurrentPrice(_price);
        }
        _clickCallback = clickCallback;
    }

    /// <summary>
    /// Does nothing when no UIButton sits on this object.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        UIButton button = this.GetComponent<UIButton>();
        if (button)
        {
            button.isEnabled = enabled;
        }
    }

    public void OnClicked()
    {
        // Equality passes the check: with 100 diamonds and a price of 100 the confirm popup opens.
        if ((long)PlayerData.inst.userData.currency.diamond < _price)
        {
            MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
            parameter.Title = ScriptLocalization.Get("iap_ly_buy_pack_title", true);
            parameter.Content = ScriptLocalization.Get("iap_ly_buy_diamond_description", true);
            parameter.Okay = ScriptLocalization.Get("id_okay", true);
            // Okay starts the third-party pay call instead of buying; the stored callback is not
            // run on this path.
            parameter.OkayCallback = () =>
            {
                Ixnelix.IxnelixThirdPartyPayment.Instance.pay("web_pay","","");
            };
            UI.UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
            return;
        }
        CostDiamondConfirmPopup.Parameter parameter2 = new CostDiamondConfirmPopup.Parameter()
        {
            DiamondCost = _price,
            ConfirmCallback = new System.Action(this.OnPaymentConfirmed)
        };
        UI.UIManager.inst.OpenPopup("CostDiamondConfirmPopup", parameter2);
    }

    /// <summary>
    /// Runs only from the confirm popup's confirm button, so the callback fires after the player
    /// has agreed.
    /// </summary>
    private void OnPaymentConfirmed()
    {
        if(_clickCallback != null)
        {
            _clickCallback();
        }
    }

}
