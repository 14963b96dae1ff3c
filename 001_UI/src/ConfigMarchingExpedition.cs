/*
 * Defines expedition group rows (type, minimum stronghold level, texts, images and a video key)
 * and expedition layer rows (an upgrade cost item and a background). Group rows resolve their
 * video through the plot video table, and layer rows resolve their cost item through the item
 * table.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ExpeditionGroupInfo : BaseInfo
{
    [Config(Name = "type")]
    public string Type;

    [Config(Name = "stronghold_level_min")]
    public long StrongholdMinLevel;

    [Config(Name = "name")]
    public string Name;

    [Config(Name = "title")]
    public string Title;

    [Config(Name = "icon")]
    public string Icon;

    [Config(Name = "image")]
    public string Image;

    /// <summary>
    /// Holds a numeric plot video key, even though the column is named video_url. VideoName
    /// resolves this key.
    /// </summary>
    [Config(Name = "video_url")]
    public long VideoId;

    public string VideoName
    {
        get
        {
            PlotVideoInfo info = ConfigManager.inst.DB_PlotVideo.GetInfo(VideoId);
            if( info!= null)
            {
                return info.video;
            }
            // Returns an empty string, never null, when no plot video matches VideoId.
            return string.Empty;
        }
    }

    [Config(Name = "plot_description")]
    public string PlotDescription;

    [Config(Name = "rule_description")]
    public string RuleDescription;

    [Config(Name = "link_button_type")]
    public string LinkButtonType;

    [Config(Name = "link_button_loc")]
    public string LinkButtonLoc;

    [Config(Name = "brief_description")]
    public string BriefDesc;

    [Config(Name = "ui_benefit_description")]
    public string UIBenefitDescription;

}

public class ConfigExpeditionGroup : ConfigBase<ExpeditionGroupInfo>
{
    private List<ExpeditionGroupInfo> _list;
    public List<ExpeditionGroupInfo> AllList
    {
        get
        {
            // Built only on the first access, from the dictionary values. It is never rebuilt
            // afterwards.
            if(_list == null)
            {
                _list = new List<ExpeditionGroupInfo>();
                var it = m_infoDicByID.Values.GetEnumerator();
                while (it.MoveNext()){
                    _list.Add(it.Current);
                }
                // Orders groups by internalId ascending, so ids 3, 1, 2 become 1, 2, 3.
                _list.Sort((a,b)=> Math.Sign(a.internalId - b.internalId));
            }

            return _list;
        }
    }
}

public class ExpeditionLayerInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public long GroupID;

    [Config(Name = "layer")]
    public long Layer;

    [Config(Name = "reward_upgrade_cost_item_value")]
    public long UpgradeItemCount;

    [Config(Name = "reward_upgrade_cost_item_id")]
    public long UpgradeItemID;

    [Config(Name = "background")]
    public string Background;

    private ItemStaticInfo _upgradeItemInfo;
    /// <summary>
    /// Caches the item only once it has been found. A null lookup is retried on the next access.
    /// </summary>
    public ItemStaticInfo UpgradeItemInfo { get { if (_upgradeItemInfo == null) _upgradeItemInfo = ConfigManager.inst.DB_Items.GetItem(UpgradeItemID); return _upgradeItemInfo; } }
}
