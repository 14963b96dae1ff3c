/*
 * Looks up string values in the AppSetting JSON text asset; GetString loads and parses the asset
 * again on every call.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Reads the app's settings file, the "AppSetting" text asset (data/AppSetting.json).
/// </summary>
public class SettingReader
{
    private static SettingReader _instance;

    public static SettingReader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettingReader();
            }
            return _instance;
        }
    }

    public string GetString(string key)
    {
        TextAsset asset = Resources.Load<TextAsset>("AppSetting");
        Hashtable settings = asset != null ? Utils.Json2Object(asset.text, true) as Hashtable : null;
        // A missing asset, JSON that isn't an object, or an absent key gives an empty string.
        return settings != null && settings[key] != null ? settings[key].ToString() : string.Empty;
    }

    public bool FirebaseAdIsEnable()
    {
        // The value is lower-cased before the check, so "True" or "TRUE" also enable it; an absent
        // key reads as false.
        return GetString("firebase_ad_enable").ToLower() == "true";
    }
}
