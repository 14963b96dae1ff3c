using System.Globalization;
using UnityEngine;

/// <summary>
/// What the device's native side tells the game: the OS, the app's major version and the system
/// language.
/// </summary>
public class NativeManager
{
    public static NativeManager inst = new NativeManager();

    public string AppMajorVersion
    {
        get { return AppSetting.AppVersion.Split('.')[0]; }
    }

    public string SysLanguage
    {
        get { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }
    }

    public string GetOS()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android";
    }
}
