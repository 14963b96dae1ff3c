/*
 * Loads step reward rows keyed by ID and finds them by activity, stronghold level and step. Each
 * lookup first resolves the activity through DB_ActivityMainSub and then scans every row, so
 * BuildDB must run first.
 */
using System;
using System.Collections.Generic;

public class ConfigActivityStepRewards
{
	Dictionary<string, ActivityStepRewardInfo> datas;
	Dictionary<long, ActivityStepRewardInfo> dicByUniqueId;
	Dictionary<long, ActivityStepRewardInfo> dicByMainInternalID;
	Dictionary<string, ActivityStepRewardInfo> rewardInfoMap;

	ConfigParse parse = new ConfigParse();

	public ConfigActivityStepRewards()
	{
	}

	public void BuildDB(object res)
	{
		parse.Parse<ActivityStepRewardInfo, string>(res as System.Collections.Hashtable, "ID", out datas, out dicByUniqueId);
	}

	public ActivityStepRewardInfo GetStepReward(long id, long lev, long step)
	{
		//先取出ActivityMainInfo
		ActivityMainSubInfo mainInfo;
		mainInfo = ConfigManager.inst.DB_ActivityMainSub.GetData(id);

		foreach(ActivityStepRewardInfo data in dicByUniqueId.Values)
		{
			if(data == null) continue;
			// The row's ActivityMainSubInfo_ID is compared with the activity's internalId, not
			// with the id argument.
			if(data.ActivityMainSubInfo_ID != mainInfo.internalId) continue;
			if(data.StrongholdLev == lev && data.Step == step)
			{
				// Returns the first match in dictionary enumeration order, or null when no row
				// matches.
				return data;
			}
		}

		return null;
	}

	public List<ActivityStepRewardInfo> GetReward(long id, long lev)
	{
		List<ActivityStepRewardInfo> infos = new List<ActivityStepRewardInfo>();
		ActivityMainSubInfo mainInfo;
		mainInfo = ConfigManager.inst.DB_ActivityMainSub.GetData(id);
		foreach(ActivityStepRewardInfo data in dicByUniqueId.Values)
		{
			if(data == null) continue;
			if(data.ActivityMainSubInfo_ID != mainInfo.internalId) continue;
			if(data.StrongholdLev == lev )
			{
				infos.Add(data);
			}
		}

		// Sorts by Step in ascending order, so steps 3, 1, 2 become 1, 2, 3. List.Sort is not
		// stable, so rows with an equal Step have no fixed order.
		infos.Sort((a, b) =>
			{
				return a.Step.CompareTo(b.Step);
			});

		return infos;
	}
}
