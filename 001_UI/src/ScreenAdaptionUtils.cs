/*
 * Holds two static developer settings in the "ScreenAdaption" group: an OS choice, iOS by default,
 * and a device name.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScreenAdaptionUtils
{
    public enum ScreenAdaptionOS
    {
        iOS,
        Android,
    }

    [DevSetting(null, "ScreenAdaption", null)]
    public static ScreenAdaptionOS OS = ScreenAdaptionOS.iOS;
    [DevSetting(null, "ScreenAdaption", null)]
    public static string DeviceName = string.Empty;
}
