/*
 * Parses a config reward cell, a table of item id to count, into the rewards dictionary.
 * GetRewards then turns its numeric keys into id/count pairs sorted by id, and Requirements reuses
 * this for building levels.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 配表奖励列：物品internalId -> 数量。
/// </summary>
public class Reward
{
	public class RewardsValuePair
	{
		public long internalID;
		public int value;

		public RewardsValuePair(long internalID, int value)
		{
			this.internalID = internalID;
			this.value = value;
		}
	}

	public Dictionary<string, int> rewards = new Dictionary<string, int>();

	/// <summary>
	/// A mail's reward items (SystemMessage.reward).
	/// </summary>
	public List<ItemReward> items;

	public void Parse(object data)
	{
		Hashtable table = data as Hashtable;
		if (table == null)
		{
			return;
		}
		// Later parses add to the same dictionary without clearing it, and a key that appears
		// again keeps the last value.
		foreach (DictionaryEntry entry in table)
		{
			int value = 0;
			DB.DatabaseTools.UpdateData(entry.Value, ref value);
			rewards[entry.Key.ToString()] = value;
		}
	}

	/// <summary>
	/// 键不是数字的奖励被跳过；按物品internalId升序。
	/// </summary>
	public List<RewardsValuePair> GetRewards()
	{
		List<RewardsValuePair> list = new List<RewardsValuePair>();
		foreach (var pair in rewards)
		{
			long internalID = 0;
			// For example, key "1002" becomes id 1002, while a key such as "gold" is skipped.
			if (long.TryParse(pair.Key, out internalID))
			{
				list.Add(new RewardsValuePair(internalID, pair.Value));
			}
		}
		// The sort is numeric: keys "30" and "4" give 4 then 30, the reverse of string order.
		list.Sort((a, b) => a.internalID.CompareTo(b.internalID));
		return list;
	}
}
