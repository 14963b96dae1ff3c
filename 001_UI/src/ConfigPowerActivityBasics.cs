/*
 * Holds power activity rows with start and duration values, a name, a description and two art file
 * names, loaded through ConfigBase with no extra lookups. ActivityName and ActivityDescription
 * pass the raw fields through Utils.XLAT on each read. Both path properties prefix their file
 * names with the Events texture folder.
 */
using UnityEngine;

public class PowerActivityBasicsInfo : BaseInfo
{
    [Config(Name = "activity_start_time")]
    public long activityStartTime;

    [Config(Name = "activity_continue_time")]
    public long activityContinueTime;

    [Config(Name = "activity_name")]
    public string activityName;

    [Config(Name = "entrance_icon")]
    public string entranceIcon;

    [Config(Name = "publicity_art")]
    public string publicityArt;

    [Config(Name = "activity_description")]
    public string activityDescription;

    public string ActivityName
    {
        get
        {
            return Utils.XLAT(activityName);
        }
    }

    public string ActivityDescription
    {
        get
        {
            return Utils.XLAT(activityDescription);
        }
    }

    public string EntranceIconPath
    {
        get
        {   //默认活动入口用的图标
            return "Texture/Events/" + entranceIcon;
        }
    }

    public string PublicityArtPath
    {   //活动中心活动界面用到的图标
        get
        {
            return "Texture/Events/" + publicityArt;
        }
    }
}

public class ConfigPowerActivityBasics : ConfigBase<PowerActivityBasicsInfo>
{

}
