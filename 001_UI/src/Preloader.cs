using UnityEngine;

/// <summary>
/// The splash screen that the loading states fill in (its text and bar value), and the step from
/// the loaded user data into the game.
/// </summary>
public static class Preloader
{
    public static string Text { get; private set; }
    public static float Progress { get; private set; }

    public static void SplashScreen(string text, float value)
    {
        if (text != Text)
        {
            Debug.Log("loading: " + text);
        }
        Text = text;
        Progress = value;
    }

    public static void OnInitDataFinish()
    {
        SplashScreen(I2.Loc.ScriptLocalization.Get("load_enter_game", true), SplashDataConfig.GetValue(SplashDataConfig.Phase.EnterGame));
        GameEngine.Instance.EnterGame();
    }
}
