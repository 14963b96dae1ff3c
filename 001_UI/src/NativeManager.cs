using System;
using System.Collections.Generic;
using System.Globalization;
using UI;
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

    readonly Dictionary<NativeEvent, Action> _listeners = new Dictionary<NativeEvent, Action>();

    public void AddListener(NativeEvent nativeEvent, Action listener)
    {
        Action listeners;
        _listeners.TryGetValue(nativeEvent, out listeners);
        _listeners[nativeEvent] = listeners + listener;
    }

    public void RemoveListener(NativeEvent nativeEvent, Action listener)
    {
        Action listeners;
        if (_listeners.TryGetValue(nativeEvent, out listeners))
        {
            _listeners[nativeEvent] = listeners - listener;
        }
    }

    /// <summary>
    /// The device's native side sends its events by name (e.g. "CMS_NEWS_NOTIFY"); each one reaches its listeners.
    /// </summary>
    public void OnNativeEvent(string eventName)
    {
        NativeEvent nativeEvent;
        Action listeners;
        if (Enum.TryParse(eventName, out nativeEvent) && _listeners.TryGetValue(nativeEvent, out listeners) && listeners != null)
        {
            listeners();
        }
    }
}
