using UI;

/// <summary>
/// The popup where a player in China picks how to pay (WeChat or Alipay); Alipay is offered only
/// when the login reply opens it.
/// </summary>
public class IapPaymentModePopup : Popup
{
    public enum PaymentMode
    {
        None,
        Wechat,
        Alipay,
    }

    public static bool AlipayEnabled;
}
