/// <summary>
/// The in-game customer support service: its keys from the login reply and the player it serves.
/// </summary>
public class AIhelpService
{
    private static AIhelpService _instance;

    public static AIhelpService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AIhelpService();
            }
            return _instance;
        }
    }

    public string AppKey;
    public string Domain;
    public string AppId;
    public string Level;
    public bool SecAppKey;
    public string UserName;
    public string Fpid;
    public string GameId;
    public string Server;
    public string Language;

    public void Init(string appKey, string domain, string appId, string level, bool secAppKey)
    {
        AppKey = appKey;
        Domain = domain;
        AppId = appId;
        Level = level;
        SecAppKey = secAppKey;
    }

    public void SetData(string userName, string fpid, string gameId, string server, string language)
    {
        UserName = userName;
        Fpid = fpid;
        GameId = gameId;
        Server = server;
        Language = language;
    }

    /// <summary>Set while support has answered and the player has not looked yet.</summary>
    public bool NewMessageFlag { get; private set; }

    public void OnNewMessage()
    {
        NewMessageFlag = true;
    }

    public void ClearNewMessageFlag()
    {
        NewMessageFlag = false;
    }

    /// <summary>The support service's FAQ page; no support service runs here, so it is only logged.</summary>
    public void ShowFAQs()
    {
        D.Log("AIhelp: FAQs for {0}", UserName);
    }

    /// <summary>The support chat; no support service runs here, so it is only logged.</summary>
    public void ShowElva()
    {
        D.Log("AIhelp: chat for {0}", UserName);
    }
}
