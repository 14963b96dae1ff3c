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

    public string GetLocalizationLanguage()
    {
        return QuadaNo.Localization.Instance.CurrentLanguage;
    }
}
