using System.Collections;

/// <summary>
/// The hero link's skip data from the login preload ("link_skip"), kept for the link screens.
/// </summary>
public class HeroLYLinkPayload
{
    private static HeroLYLinkPayload _instance;

    public static HeroLYLinkPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new HeroLYLinkPayload();
            return _instance;
        }
    }

    public Hashtable LinkSkipData;

    public void InitLinkSkipData(Hashtable preload)
    {
        LinkSkipData = preload == null ? null : preload["link_skip"] as Hashtable;
    }
}
