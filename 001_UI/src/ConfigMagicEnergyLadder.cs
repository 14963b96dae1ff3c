/*
 * Holds magic energy ladder tiers with their rank, score thresholds, resource rates and limits,
 * and daily and season rewards. A store fills the tiers through a fresh ConfigParse into
 * dictionaries keyed by string id and by long internal id. The id lookups guard against missing
 * dictionaries. GetByRank and both list getters read _datas directly, so they need BuildDB to have
 * run. GetDatas and GetDatasByRevese return new lists sorted by rank, ascending and descending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MagicEnergyLadderInfo
{
    public long internalId;
	[Config(Name = "id")]
	public string ID;
	[Config(Name = "rank")]
	public int rank;
    [Config(Name = "icon")] 
	public string icon;
    [Config(Name = "scene_ui")] 
	public string spriteName;
    [Config(Name = "vfx")] 
    public string gradingVfx; 
    [Config(Name = "name")] 
    public string name;
    [Config(Name = "min_score")] 
    public long minCupCount;
    [Config(Name = "score_storage")] 
    public long cupStorageLimit;
    [Config(Name = "score_recover_value")] public int cupRecoverValue;
    [Config(Name = "food_recover_rate")] 
    public int foodRate;
    [Config(Name = "wood_recover_rate")] 
    public int woodRate ;
    [Config(Name = "ore_recover_rate")] 
    public int oreRate;
    [Config(Name = "silver_recover_rate")] 
    public int silverRate;
    [Config(Name = "food_protection")] 
    public long foodProtectionLimit;
    [Config(Name = "wood_protection")] 
    public long woodProtectionLimit;
    [Config(Name = "ore_protection")] 
    public long oreProtectionLimit;
    [Config(Name = "silver_protection")] 
    public long silverProtectionLimit;
    [Config(Name = "food_storage")] 
    public long foodStorageLimit;
    [Config(Name = "wood_storage")] 
    public long woodStorageLimit;
    [Config(Name = "ore_storage")] 
    public long oreStorageLimit;
    [Config(Name = "silver_storage")] 
    public long silverStorageLimit;
    [Config(Name = "daily_reward_id_1")] 
    public long dailyRewardId1;
    [Config(Name = "daily_reward_value_1")] 
    public int dailyRewardValue1;

    [Config(Name = "DailyRewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward dailyRewards;

    [Config(Name = "season_reward_id_1")]
    public long seasonRewardId1;
    [Config(Name = "season_reward_value_1")] 
    public int seasonValueId1;

    [Config(Name = "SeasonRewards", CustomParse = true, CustomType = typeof (Reward))]
    public Reward seasonRewards;

    [Config(Name = "next_season_rank")] public string nextSeasonRank;

    public string GradingIcon
    {
        get { return "Texture/MagicLadder/" + icon; }
    }

    public string GradingLocName
    {
        get { return Utils.XLAT(name); }
    }

    /// <summary>
    /// Returns string.Empty when gradingVfx is null or empty, and otherwise the prefab path;
    /// gradingVfx "gold" gives Prefab/VFX/fx_MagicLadder_icon_gold.
    /// </summary>
    public string VfxPath
    {
        get
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(gradingVfx))
            {
                result = "Prefab/VFX/fx_MagicLadder_icon_" + gradingVfx;
            }
            return result;
        }
    }

}

public class ConfigMagicEnergyLadder
{
    private Dictionary<string, MagicEnergyLadderInfo> _datas;
    private Dictionary<long, MagicEnergyLadderInfo> _dicByUniqueId;

    public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		parse.Parse<MagicEnergyLadderInfo, string>(res as Hashtable, "ID", out _datas, out _dicByUniqueId);
	}

    /// <summary>
    /// The null check makes this return null, rather than throw, when called before BuildDB; the
    /// string overload below does the same.
    /// </summary>
    public MagicEnergyLadderInfo GetData(long internalId)
	{
		if(null != _dicByUniqueId && _dicByUniqueId.ContainsKey (internalId))
		{
			return _dicByUniqueId [internalId];
		}

		return null;
	}

    public MagicEnergyLadderInfo GetData(string id)
    {
        if (null != _datas && _datas.ContainsKey(id))
        {
            return _datas[id];
        }

        return null;
    }

    /// <summary>
    /// The int rank widens to long for the comparison. Returns the first tier in _datas enumeration
    /// order with that rank, or null.
    /// </summary>
    public MagicEnergyLadderInfo GetByRank(long rank)
    {
        MagicEnergyLadderInfo info = null;

        var enumerator = _datas.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.rank == rank)
            {
                info = enumerator.Current.Value;
                break;
            }
        }

        return info;
    }

    /// <summary>
    /// Copies all tiers and sorts them with Compare, so ranks 3, 1, 2 come back as 1, 2, 3.
    /// List.Sort is not stable, so tiers that share a rank may appear in either order.
    /// </summary>
    public List<MagicEnergyLadderInfo> GetDatas()
    {
        List<MagicEnergyLadderInfo> tempList = new List<MagicEnergyLadderInfo>();

        var enumerator = _datas.GetEnumerator();

        while (enumerator.MoveNext())
        {
            tempList.Add(enumerator.Current.Value);
        }

        tempList.Sort(Compare);

        return tempList;
    }

    private int Compare(MagicEnergyLadderInfo a, MagicEnergyLadderInfo b)
    {
        return a.rank.CompareTo(b.rank);  
    }

    /// <summary>
    /// Same copy as GetDatas, but sorted with CompareReverse, which swaps the operands; ranks 3, 1,
    /// 2 come back as 3, 2, 1.
    /// </summary>
    public List<MagicEnergyLadderInfo> GetDatasByRevese()
    {
        List<MagicEnergyLadderInfo> tempList = new List<MagicEnergyLadderInfo>();

        var enumerator = _datas.GetEnumerator();

        while (enumerator.MoveNext())
        {
            tempList.Add(enumerator.Current.Value);
        }

        tempList.Sort(CompareReverse);

        return tempList;
    }

    private int CompareReverse(MagicEnergyLadderInfo a, MagicEnergyLadderInfo b)
    {
        return b.rank.CompareTo(a.rank);
    }

    /// <summary>
    /// Unlike the other stores here, Clear empties the dictionaries but keeps them. Afterwards
    /// GetData returns null and the lists come back empty until BuildDB replaces the dictionaries.
    /// </summary>
    public void Clear()
    {
        if (null != _datas)
        {
            _datas.Clear();
        }

        if (null != _dicByUniqueId)
        {
            _dicByUniqueId.Clear();
        }
    }
}
