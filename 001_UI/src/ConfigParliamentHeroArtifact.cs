/*
 * Holds hero artifact rows that form upgrade chains through nextInternalId, loaded through
 * ConfigBase. Lookups find a row by handbook id, by item id, or as the predecessor whose
 * nextInternalId points at a given id. The chain methods walk forward through GetData and backward
 * through that predecessor search to list a whole chain.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class ParliamentHeroArtifactInfo : BaseInfo
{
    public const string SubscriptImagePrePath = "Texture/HeroArtifactIcon/";

    [Config(Name = "item_id")]
    public long itemInternalId;
    [Config(Name = "image")]
    public string image;
    [Config(Name = "spine_animation")]
    public string spineAnimation;
    [Config(Name = "weapon_effect")]
    public string weaponEffect;
    [Config(Name = "background_effect")]
    public string backgroundEffect;
    [Config(Name = "type")]
    public long type;
    [Config(Name = "quality")]
    public long quality;
    [Config(Name = "stage")]
    public long stage;
    [Config(Name = "next_id")]
    public long nextInternalId;
    [Config(Name = "Benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits;
    [Config(Name = "power")]
    public long pow;
    [Config(Name = "handbook_id")]
    public long handbookInternaldId;
    [Config(Name = "Materials", CustomParse = true, CustomType = typeof(Materials))]
    public Materials Materials;
    [Config(Name = "expend_score")]
    public long expendScore;
    [Config(Name = "benefit_score")]
    public long benefitScore;
    [Config(Name = "subscript")]
    public string subscript;

    public HeroArtifactType Type
    {
        get
        {
            return (HeroArtifactType)type;
        }
    }

    /// <summary>
    /// 纹理存放在Texture/HeroArtifactIcon/
    /// </summary>
    public string SubscriptImage
    {
        get
        {
            return SubscriptImagePrePath + subscript;
        }
    }
}

public class ConfigParliamentHeroArtifact : ConfigBase<ParliamentHeroArtifactInfo>
{
    public ParliamentHeroArtifactInfo GetInfoByHankbookId(long handbookInternaldId)
    {
        return m_infoList.Find((ParliamentHeroArtifactInfo x) => { return x.handbookInternaldId == handbookInternaldId; });
    }

    public ParliamentHeroArtifactInfo GetDataByItemInternalId(long itemInternalId)
    {
        return m_infoList.Find((ParliamentHeroArtifactInfo x) => { return x.itemInternalId == itemInternalId; });
    }

    /// <summary>
    /// Finds the first row whose nextInternalId equals the given id, meaning the row that upgrades
    /// into it. Returns null at the start of a chain, and each call scans m_infoList.
    /// </summary>
    public ParliamentHeroArtifactInfo GetPreArtifactInfo(long itemInternalId)
    {
        return m_infoList.Find((ParliamentHeroArtifactInfo x) => { return x.nextInternalId == itemInternalId; });
    }

    /// <summary>
    /// Starts at internalId and follows nextInternalId until GetData finds no row. For 10 → 11 →
    /// 12, with 12 pointing at no row, it returns [10, 11, 12]; an unknown start gives an empty
    /// list.
    /// </summary>
    public List<ParliamentHeroArtifactInfo> GetNextArtifactInfoList(long internalId)
    {
        List<ParliamentHeroArtifactInfo> tempList = new List<ParliamentHeroArtifactInfo>();

        ParliamentHeroArtifactInfo info = null;

        long tempInternalId = internalId;

        while((info = GetData(tempInternalId)) != null)
        {
            tempList.Add(info);
            tempInternalId = info.nextInternalId;
        }

        return tempList;
    }

    /// <summary>
    /// Collects the given row and then its predecessors, then reverses the list so it runs from the
    /// chain's first row up to internalId. From 12 it gathers [12, 11, 10] and returns [10, 11,
    /// 12].
    /// </summary>
    public List<ParliamentHeroArtifactInfo> GetPreArtifactInfoList(long internalId)
    {
        List<ParliamentHeroArtifactInfo> tempList = new List<ParliamentHeroArtifactInfo>();

        ParliamentHeroArtifactInfo info = GetData(internalId);

        tempList.Add(info);

        ParliamentHeroArtifactInfo tempInfo = null;

        while((tempInfo = GetPreArtifactInfo(info.internalId))
                 != null)
        {
            info = tempInfo;
            tempList.Add(info);
        }

        tempList.Reverse(0, tempList.Count);

        return tempList;
    }

    /// <summary>
    /// Walks back to the chain's first row, then forward from it, so any id in a chain yields the
    /// whole chain; 11 in 10 → 11 → 12 gives [10, 11, 12].
    /// </summary>
    public List<ParliamentHeroArtifactInfo> GetArtifactInfoList(long internalId)
    {
        ParliamentHeroArtifactInfo info = GetData(internalId);
        ParliamentHeroArtifactInfo tempInfo = null;
        while((tempInfo = GetPreArtifactInfo(info.internalId))
                 != null)
        {
            info = tempInfo;
        }
        return GetNextArtifactInfoList(info.internalId);
    }

    /// <summary>
    /// Keeps the artifacts whose type equals the hero's ParliamentPosition. Returns null when the
    /// hero is unknown, and an empty list when the hero exists but no artifact matches.
    /// </summary>
    public List<ParliamentHeroArtifactInfo> GetArtifactInfoListByHeroInternalId(long internalId)
    {
        ParliamentHeroInfo heroInfo = ConfigManager.inst.DB_ParliamentHero.Get(internalId);

        if(heroInfo != null)
        {
            return m_infoList.FindAll((ParliamentHeroArtifactInfo x) => { return x.type == heroInfo.ParliamentPosition; });
        }

        return null;
    }
}
