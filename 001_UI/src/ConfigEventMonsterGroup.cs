/*
 * Holds event monster group rows, keeping the open and end days as raw strings, loaded through
 * ConfigBase with no extra lookups. Title and Description run through Utils.XLAT on each read. The
 * two path properties prefix the file names with the Activity and Events texture folders.
 */
using UnityEngine;

public class EventMonsterGroupInfo : BaseInfo
{
    [Config(Name = "title")]
    public string title;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "picture")]
    public string picture;

    [Config(Name = "icon")]
    public string icon;

    [Config(Name = "open_day")]
    public string openDay;

    [Config(Name = "end_day")]
    public string endDay;

    public string Title
    {
        get
        {
            return Utils.XLAT(title);
        }
    }

    public string Description
    {
        get
        {
            return Utils.XLAT(description);
        }
    }
    
    public string ImagePath
    {
        get
        {
            return "Texture/Activity/" + picture;
        }
    }

    /// <summary>
    /// 路点图标
    /// </summary>
    public string IconPath
    {
        get
        {
            return "Texture/Events/" + icon;
        }
    }
}

public class ConfigEventMonsterGroup : ConfigBase<EventMonsterGroupInfo>
{
}
