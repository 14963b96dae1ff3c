/*
 * Decodes an expedition row into three id-to-state maps, one each for levels, rewards and layer
 * chests. One generic helper builds all three and casts the numbers into the matching enum.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// The player's hero expedition (data "expedition", key uid): the state of each level, of each
	/// level's reward and of each layer's chest, as {"id": state} tables.
	/// </summary>
	public class ExpeditionData
	{
		public enum LevelState
		{
			NotPassed = 0,
			Passed = 1,
			Claimed = 2,
		}

		public enum RewardState
		{
			CantClaim = 0,
			NotClaim = 1,
			Claimed = 2,
		}

		public enum LayerState
		{
			NotUpgraded = 0,
			Upgraded = 1,
		}

		public long uid;
		public Dictionary<long, LevelState> LevelStateDic = new Dictionary<long, LevelState>();
		public Dictionary<long, RewardState> RewardStateDic = new Dictionary<long, RewardState>();
		public Dictionary<long, LayerState> ChestStateDic = new Dictionary<long, LayerState>();

		public bool Decode(Hashtable data)
		{
			bool ret = DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DecodeStates(data["levels"] as Hashtable, LevelStateDic);
			ret |= DecodeStates(data["rewards"] as Hashtable, RewardStateDic);
			ret |= DecodeStates(data["chests"] as Hashtable, ChestStateDic);
			return ret;
		}

		static bool DecodeStates<T>(Hashtable source, Dictionary<long, T> states) where T : struct
		{
			if (source == null)
			{
				return false;
			}
			states.Clear();
			foreach (DictionaryEntry entry in source)
			{
				long id = 0;
				long state = 0;
				// Entries whose key or value is not a whole number are dropped. For example, "3":
				// "2" in "levels" stores 3 -> Claimed, while "3": "x" is skipped.
				if (long.TryParse(entry.Key.ToString(), out id) && long.TryParse(entry.Value.ToString(), out state))
				{
					states[id] = (T)System.Enum.ToObject(typeof(T), state);
				}
			}
			// A present table always counts as changed, even when its contents match.
			return true;
		}
	}
}
