using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Addresses and session values of the game's web API: the server address comes from AppSetting;
/// the token and the rest are set by the login reply.
/// </summary>
public class NetApi
{
    public static NetApi inst = new NetApi();

    public enum RequestType
    {
        city,
        dragon,
    }

    public static class INetworkKey
    {
        public const string item_id = "item_id";
        public const string item_hash = "item_hash";
        public const string pos = "pos";
        public const string slot_id = "slot_id";
    }

    public string Token;
    public string RtmToken;
    public string AdjustTracker;
    public string ConfigFilesVersion = string.Empty;
    public Hashtable Manifest;
    public string[] AssetsAddrs = new string[] { string.Empty };

    public string BuildApiUrl(string path)
    {
        return AppSetting.ServerUrl.TrimEnd('/') + "/api/" + path;
    }

    /// <summary>The channel on which the server pushes its messages.</summary>
    public string BuildPushUrl()
    {
        return AppSetting.ServerUrl.TrimEnd('/') + "/push";
    }

    public string BuildLocalPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }
}
