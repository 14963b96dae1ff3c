/// <summary>
/// The device's push-notification service and the alias the player is known by there. This build
/// has no push service.
/// </summary>
public class ThirdPartyPushManager
{
    private static ThirdPartyPushManager _instance;

    public static ThirdPartyPushManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ThirdPartyPushManager();
            }
            return _instance;
        }
    }

    public string Alias { get; private set; }

    public string GetPushService()
    {
        return string.Empty;
    }

    public void SetAlias(string alias)
    {
        Alias = alias;
    }
}
