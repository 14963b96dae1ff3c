/*
 * Keeps three sound switches as 0/1 ints in PlayerPrefs and reads them afresh on each get. A set
 * that changes the stored value saves the preferences at once and raises OnSettingChanged.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's sound settings, kept in the player preferences: changing one tells
/// OnSettingChanged.
/// </summary>
public class SettingManager
{
    private static SettingManager _instance;
    public static SettingManager Instance
    {
        get { return _instance ?? (_instance = new SettingManager()); }
    }

    public event Action OnSettingChanged;

    public bool IsMusicOff
    {
        get { return Get("setting_music_off"); }
        set { Set("setting_music_off", value); }
    }

    public bool IsSFXOff
    {
        get { return Get("setting_sfx_off"); }
        set { Set("setting_sfx_off", value); }
    }

    public bool IsEnvironmentOff
    {
        get { return Get("setting_environment_off"); }
        set { Set("setting_environment_off", value); }
    }

    static bool Get(string key)
    {
        // A key that was never set reads as 0, so every sound is on by default.
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    void Set(string key, bool value)
    {
        // Setting the value already stored does nothing, so listeners hear only real changes and
        // the preferences aren't rewritten.
        if (Get(key) == value)
            return;
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
        if (OnSettingChanged != null)
            OnSettingChanged();
    }
}
