/// <summary>
/// Whether analytics events are reported in the player's language as well.
/// </summary>
public class LanguageSDK
{
    private static LanguageSDK _instance;

    public static LanguageSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageSDK();
            }
            return _instance;
        }
    }

    public bool BiLanguage { get; private set; }

    public void SetBiLanguage(bool on)
    {
        BiLanguage = on;
    }
}
