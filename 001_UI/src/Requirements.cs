/*
 * Parses a config cell's "buildings" table through Reward into building id and level pairs sorted
 * by id; RequireBuildings returns that list.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 配表需求列：{"buildings": {建筑internalId: 等级}}。
/// </summary>
public class Requirements
{
	List<Reward.RewardsValuePair> _buildings = new List<Reward.RewardsValuePair>();

	public void Parse(object data)
	{
		Hashtable table = data as Hashtable;
		Hashtable buildings = table != null ? table["buildings"] as Hashtable : null;
		// Without a buildings table, the list from an earlier parse, or the empty start list, is
		// kept.
		if (buildings == null)
		{
			return;
		}
		Reward reward = new Reward();
		reward.Parse(buildings);
		_buildings = reward.GetRewards();
	}

	public List<Reward.RewardsValuePair> RequireBuildings()
	{
		return _buildings;
	}
}
