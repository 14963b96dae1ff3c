/*
 * Builds a set of labelled text lines for crash-log headers from static state that game code
 * assigns. An FPID assigned here is persisted to PlayerPrefs, so a later session can report the
 * last known value before a new one is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class HockeyAppCustomLogHeader {
    private const string UNKONW = "unknown";
    private const string FPID_CACHE_KEYY = "hockey_app_cached_fpid";

    public static string FPID {
        get {
            // If no real FPID is set, the cached one is loaded with a "LastCached_" prefix and
            // stored in the field, so later reads skip PlayerPrefs.
            if(_FPID == UNKONW || string.IsNullOrEmpty(_FPID)) {
                string lastFpid = PlayerPrefs.GetString(FPID_CACHE_KEYY, string.Empty);
                if(!string.IsNullOrEmpty(lastFpid)) {
                    _FPID = "LastCached_" + lastFpid;
                }
            }
            return _FPID;
        }
        set {
            _FPID = value;
            // Only real values are persisted, so Reset leaves the cached FPID intact.
            if(_FPID != UNKONW && !string.IsNullOrEmpty(_FPID)) {
                PlayerPrefs.SetString(FPID_CACHE_KEYY, _FPID);
                PlayerPrefs.Save();
            }
        }
    }

    private static string _FPID = UNKONW;
    public static string GameEngineState = UNKONW;
    public static string LoadingState = UNKONW;
    public static long ServerTime = 0;

    public static void Reset() {
        FPID = HockeyAppCustomLogHeader.UNKONW;
        GameEngineState = UNKONW;
        LoadingState = UNKONW;
        ServerTime = 0;
    }

    protected static List<string> _logHeader = new List<string>();
    public static List<string> GetLogHeader() {
        // The same list instance is cleared and refilled on each call.
        _logHeader.Clear();
        _logHeader.Add("FPID: " + FPID);
        _logHeader.Add("GameEngineState: " + GameEngineState);
        _logHeader.Add("LoadingState: " + LoadingState);
        var startDateTime = new System.DateTime(1970, 1, 1);
        // ServerTime is read as seconds since 1970, at 10,000,000 ticks per second; 86400 gives
        // 1970-01-02 00:00:00.
        var localTime = new System.DateTime(startDateTime.Ticks + ServerTime * 10000000);
        _logHeader.Add("ServerTime: " + localTime.ToString("yyyy-MM-dd HH:mm:ss"));
        _logHeader.Add("LoadingState: " + LoadingState);
        return _logHeader;
    }
}
