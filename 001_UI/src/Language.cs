/// <summary>
/// The language the game's texts are shown in.
/// </summary>
public class Language
{
    private static Language _instance;

    public static Language Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Language();
            }
            return _instance;
        }
    }

    /// <summary>The language chat texts are translated into: the one the game is shown in.</summary>
    public static string TranslateTarget
    {
        get { return Instance.GetLocalizationLanguage(); }
    }

    public string GetLocalizationLanguage()
    {
        return QuadaNo.Localization.Instance.CurrentLanguage;
    }
}
