/// <summary>
/// The app's build settings: its version, the game server's address and the Lua entrance script.
/// </summary>
public static class AppSetting
{
    public static string AppVersion
    {
        get { return SettingReader.Instance.GetString("app_version"); }
    }

    /// <summary>The game server, e.g. "http://127.0.0.1:8090".</summary>
    public static string ServerUrl
    {
        get { return SettingReader.Instance.GetString("server_url"); }
    }

    public static string LuaEntranceScript
    {
        get { return SettingReader.Instance.GetString("lua_entrance"); }
    }
}
