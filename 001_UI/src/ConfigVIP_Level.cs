/*
 * Loads the VIP level table and keeps a second index by level, rebuilt on each BuildDB after the
 * base load; GetMaxLevel reads that index, while GetLevelInfoByPoints scans the row list itself.
 */
using System.Collections.Generic;

/// <summary>
/// VIP等级表，另按等级存一份（levelDatas）。
/// </summary>
public class ConfigVIP_Level : ConfigBase<VIP_Level_Info>
{
	public Dictionary<int, VIP_Level_Info> levelDatas = new Dictionary<int, VIP_Level_Info>();

	public override void BuildDB(object res)
	{
		base.BuildDB(res);
		// A fresh dictionary each build; when two rows share a level, the later row wins.
		levelDatas = new Dictionary<int, VIP_Level_Info>();
		foreach (VIP_Level_Info info in m_infoList)
		{
			levelDatas[info.Level] = info;
		}
	}

	public int GetMaxLevel()
	{
		int maxLevel = 0;
		foreach (int level in levelDatas.Keys)
		{
			if (level > maxLevel)
			{
				maxLevel = level;
			}
		}
		return maxLevel;
	}

	/// <summary>
	/// 点数够得上的最高等级的那一行；一级也够不上时为null。
	/// </summary>
	public VIP_Level_Info GetLevelInfoByPoints(long points)
	{
		VIP_Level_Info best = null;
		foreach (VIP_Level_Info info in m_infoList)
		{
			// With rows level 1 needing 0, level 2 needing 100 and level 3 needing 500, 250 points
			// picks level 2; on equal levels the first row stays.
			if (info.req_value_1 <= points && (best == null || info.Level > best.Level))
			{
				best = info;
			}
		}
		return best;
	}
}
