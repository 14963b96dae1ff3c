/*
 * Decodes the row's ids and two stash maps into Reward objects, and hands out the first stashed
 * item.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的国王之路（data里的"kings_road"，只有自己的一行）：group_id、offset_register_time（活动起点，秒），
	/// stashes_chests = {宝箱id: 已兑换次数}，stashes_items = {道具id: 数量}（任务结束后可领的宝箱道具）。
	/// </summary>
	public class KingsRoadData
	{
		public long UID;
		public long GroupId;
		public long OffsetRegisterTime;
		public Reward stashes_chests = new Reward();
		public Reward stashes_items = new Reward();

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref UID);
			ret |= DatabaseTools.UpdateData(data, "group_id", ref GroupId);
			ret |= DatabaseTools.UpdateData(data, "offset_register_time", ref OffsetRegisterTime);
			ret |= ReadRewards(data, "stashes_chests", stashes_chests);
			ret |= ReadRewards(data, "stashes_items", stashes_items);
			return ret;
		}

		static bool ReadRewards(Hashtable data, string key, Reward reward)
		{
			// A missing key returns false and leaves the stash as it was.
			if (!data.ContainsKey(key))
				return false;
			// A present key clears the stash and returns true even when its value is not a table,
			// which leaves the stash empty.
			reward.rewards.Clear();
			Hashtable values = data[key] as Hashtable;
			if (values != null)
			{
				foreach (DictionaryEntry entry in values)
				{
					long count = 0;
					DatabaseTools.UpdateData(entry.Value, ref count);
					// Counts are cast to int and stored under the key's text.
					reward.rewards[entry.Key.ToString()] = (int)count;
				}
			}
			return true;
		}

		/// <summary>
		/// 第一个暂存道具：itemId和数量；没有暂存道具时返回false。
		/// </summary>
		public bool GetStashesItem(ref int itemId, ref int count)
		{
			foreach (KeyValuePair<string, int> pair in stashes_items.rewards)
			{
				// Returns after the first pair, with its key parsed as an int item id; which pair
				// comes first follows the dictionary's enumeration.
				itemId = int.Parse(pair.Key);
				count = pair.Value;
				return true;
			}
			return false;
		}
	}
}
