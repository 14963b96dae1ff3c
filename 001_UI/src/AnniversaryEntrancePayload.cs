/// <summary>
/// The anniversary entrance's token (anni_token) and operation page address (opt_url) from the
/// login data.
/// </summary>
public class AnniversaryEntrancePayload
{
    private static AnniversaryEntrancePayload _instance;

    public static AnniversaryEntrancePayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AnniversaryEntrancePayload();
            return _instance;
        }
    }

    public string AnniversaryToken = string.Empty;
    public string OperationURL = string.Empty;
}
