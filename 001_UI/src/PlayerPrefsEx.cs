/*
 * Wraps Unity's PlayerPrefs. The plain methods pass keys straight through, and the ByUid methods
 * prefix each key with the logged-in player's uid, so a value stored under one uid is not read
 * under another on the same device.
 */
using UnityEngine;

/// <summary>
/// The player preferences, and the ones kept per player: the ByUid forms put the logged-in
/// player's uid before the key.
/// </summary>
public static class PlayerPrefsEx
{
    static string ByUid(string key)
    {
        // For example, uid 12345 and key "sound" give "12345_sound". Before a uid is set it reads
        // as 0, so keys written then share the "0_" prefix.
        return PlayerData.inst.uid + "_" + key;
    }

    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
    /// <summary>
    /// The Set methods do not call this themselves, so their values reach disk only when Save is
    /// called.
    /// </summary>
    public static void Save() { PlayerPrefs.Save(); }

    public static int GetIntByUid(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(ByUid(key), defaultValue); }
    public static void SetIntByUid(string key, int value) { PlayerPrefs.SetInt(ByUid(key), value); }
    public static float GetFloatByUid(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(ByUid(key), defaultValue); }
    public static void SetFloatByUid(string key, float value) { PlayerPrefs.SetFloat(ByUid(key), value); }
    public static string GetStringByUid(string key, string defaultValue = "") { return PlayerPrefs.GetString(ByUid(key), defaultValue); }
    public static void SetStringByUid(string key, string value) { PlayerPrefs.SetString(ByUid(key), value); }
    /// <summary>
    /// This removes only the prefixed key, and a bare key with the same name is left in place.
    /// </summary>
    public static void DeleteKeyByUid(string key) { PlayerPrefs.DeleteKey(ByUid(key)); }
}
