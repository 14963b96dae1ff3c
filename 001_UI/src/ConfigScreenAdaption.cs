/*
 * Loads screen-adaptation rows from a parsed config table, then picks the row matching the running
 * device and keeps it as the current device's adaptation. BuildDB must run before
 * CurrentDeviceAdaptionInfo holds a value. Clear empties both lookups and resets that value to
 * null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

///屏幕适配
public class ScreenAdaptionInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "os")]
    public string os;

    [Config(Name = "device_name")]
    public string deviceName;

    [Config(Name = "safe_width_rate")]
    public float safeWidthRate;

    [Config(Name = "offset_hegith_rate")]
    public float offsetHeightRate;

    [Config(Name = "desc")]
    public string Desc;

    public string ToString()
    {
        return string.Format("id:{0} os:{1} deviceName:{2} safeWidthRate:{3} offsetHeightRate:{4} desc:{5}", ID, os, deviceName, safeWidthRate, offsetHeightRate, Desc);
    }
}

public class ConfigScreenAdaption
{
    Dictionary<string, ScreenAdaptionInfo> datas;
    Dictionary<long, ScreenAdaptionInfo> dicByUniqueId;
    
    private ScreenAdaptionInfo _currentDeviceAdaptionInfo;
    public ScreenAdaptionInfo CurrentDeviceAdaptionInfo
    {
        get { return _currentDeviceAdaptionInfo; }
    }

    public void BuildDB(object res)
    {
        ConfigParse csvPar = new ConfigParse();
        // Fills datas keyed by each row's ID string, plus a second lookup keyed by long ids.
        csvPar.Parse<ScreenAdaptionInfo, string>(res as Hashtable, "ID", out datas, out dicByUniqueId);

        string os = null;
        string deviceName = null;
        // The os is fixed to "Android" here, so rows with any other os value never match.
        os = "Android";
        deviceName = Ixnelix.IxnelixSdkUtils.Instance.GetDeviceType();

        _currentDeviceAdaptionInfo = GetData(os, deviceName);
    }
    /// <summary>
    /// Scans rows linearly and returns the first whose os and deviceName both equal the arguments,
    /// using case-sensitive string equality. Returns null when nothing matches or datas is unset.
    /// </summary>
    ScreenAdaptionInfo GetData(string os, string deviceName)
    {
        if (datas != null)
        {
            foreach (ScreenAdaptionInfo data in datas.Values)
            {
                if (data.os == os && data.deviceName == deviceName)
                {
                    return data;
                }
            }
        }
        return null;
    }
    public void Clear()
    {
        if (datas != null)
        {
            datas.Clear();
        }
        if (dicByUniqueId != null)
        {
            dicByUniqueId.Clear();
        }
        _currentDeviceAdaptionInfo = null;
    }
}
