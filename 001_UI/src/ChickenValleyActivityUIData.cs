/*
 * Builds the two icon records for the chicken valley event, each with an image path and two
 * localized lines taken from the shared key constants.
 */
using System;
using DB;
using UnityEngine;
using UI;

// 小鸡营救活动UI数据  俗称:吃鸡
public class ChickenValleyActivityUIData : ActivityBaseUIData
{
    static string CHICKEN_NAME = "event_chicken_name";
    static string CHICKEN_DES = "event_chicken_one_line_description";
    static string CHICKEN_CLOSE = "event_chicken_time_to_finish_status";

    public override ActivityType Type { get { return ActivityType.ChickenValley; } }
    /// <summary>
    /// Returns an empty event key, where the other activity entries here return a fixed key string.
    /// </summary>
    public override string EventKey { get { return string.Empty; } }

    public ChickenValleyActivityData ChickenValleyData { get { return Data as ChickenValleyActivityData; } }

    public override IconData GetNormalIconData()
    {
        IconData data = new IconData();
        data.image = "Texture/Events/icon_alliance_war";
        data.contents = new string[2];

        data.contents[0] = Utils.XLAT(CHICKEN_NAME);
        data.contents[1] = Utils.XLAT(CHICKEN_DES);

        // Only the normal icon carries a back reference to this object in Data; the AD icon built
        // below leaves it unset.
        data.Data = this;
        return data;
    }

    public override IconData GetADIconData()
    {
        IconData data = new IconData();
        data.image = "Texture/Events/alliance_war_image_big";
        data.contents = new string[2];

        data.contents[0] = Utils.XLAT(CHICKEN_NAME);
        data.contents[1] = Utils.XLAT(CHICKEN_DES);
        return data;
    }

    public override void DisplayActivityDetail()
    {
    }
}
