/*
 * Holds baptize level rows, each tying a group and a level to benefits, power and scores, plus a
 * store that BuildDB fills through ConfigParse into dictionaries keyed by string id and by long
 * internal id. Besides the direct id lookups, two linear scans search the rows. One maps a benefit
 * id back to its group; the other finds the row for a group at a given level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EquipmentBaptizeLevelInfo
{
    public long internalId;
	[Config(Name = "id")]
	public string ID;
    [Config(Name = "baptize_group")]
    public long baptize_group; //洗练条目组
    [Config(Name = "baptize_level")]
    public int baptize_level; //洗练等级
    [Config(Name = "Benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits; //获得属性
    [Config(Name = "power")]
    public long power;
    [Config(Name = "expend_score")]
    public long expend_score; //所需洗练分数  （洗练分数， 条目个数，主词条个数）
    [Config(Name = "benefit_score")]
    public long benefit_score;//装备洗练后可获得的固定属性提升值
}

public class ConfigEquipmentBaptizeLevel
{
    private Dictionary<string, EquipmentBaptizeLevelInfo> datas;
    private Dictionary<long, EquipmentBaptizeLevelInfo> dicByUniqueId;
	private ConfigParse parse = new ConfigParse();

	public void BuildDB(object res)
	{
		parse.Parse<EquipmentBaptizeLevelInfo, string>(res as Hashtable, "ID", out datas, out dicByUniqueId);
	}

    public EquipmentBaptizeLevelInfo GetData(string id)
	{
		if(datas.ContainsKey (id))
		{
			return datas [id];
		}

		return null;
	}

    public EquipmentBaptizeLevelInfo GetData(long internalId)
	{
		if(dicByUniqueId.ContainsKey (internalId))
		{
			return dicByUniqueId [internalId];
		}

		return null;
	}

    /// <summary>
    /// Returns the baptize_group of the first row whose first benefit pair, taken from
    /// GetBenefitsPairs(false), has the given internal id. Only that first pair of each row is
    /// compared, and 0 comes back when no row matches.
    /// </summary>
    public long GetDataByBenefit(long benefitID)
    {
        long groupId = 0;

        var enumerator = dicByUniqueId.GetEnumerator();

        while(enumerator.MoveNext ())
        {
            List<Benefits.BenefitValuePair> combinedBenefits = enumerator.Current.Value.benefits.GetBenefitsPairs(false);

            if(combinedBenefits[0].internalID == benefitID)
            {
                groupId = enumerator.Current.Value.baptize_group;
                break;
            }
        }

        return groupId;
    }

    /// <summary>
    /// 层级是等级
    /// level
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="groupID">Group ID.</param>
    /// <param name="baptizeLevel">Baptize level.</param>
    public EquipmentBaptizeLevelInfo GetData(long groupID, int baptizeLevel)
	{
        EquipmentBaptizeLevelInfo info = null;

        var enumerator = dicByUniqueId.GetEnumerator();

        while(enumerator.MoveNext ())
        {
            if (enumerator.Current.Value.baptize_group == groupID)
            {
                if (enumerator.Current.Value.baptize_level == baptizeLevel)
                {
                    info = enumerator.Current.Value;
                    break;
                }
            }
        }

        return info;
	}

    /// <summary>
    /// Clears and nulls both dictionaries, so BuildDB has to run again before the next lookup.
    /// </summary>
    public void Clear()
    {
        if (null != datas)
        {
            datas.Clear();
            datas = null;
        }

        if (null != dicByUniqueId)
        {
            dicByUniqueId.Clear();
            dicByUniqueId = null;
        }
    }
}
