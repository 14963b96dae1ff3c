/// <summary>
/// One cell of a purchase BI event: its key and value, written to the event's JSON by field name.
/// </summary>
public class IAPPackagePurchaseBICell
{
    public string key;
    public string value;
}
