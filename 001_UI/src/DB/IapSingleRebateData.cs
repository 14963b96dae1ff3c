/*
 * Decodes the player's rebate row into two tier-to-count maps; the getters read them and give 0
 * for unknown tiers.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的单笔充值返利数据（data里的"iap_single_rebate"）：received = {档位internal_id: 已领次数}，
	/// can_claim = {档位internal_id: 可领次数}。
	/// </summary>
	public class IapSingleRebateData
	{
		public long uid;
		Dictionary<long, long> _receivedTimes = new Dictionary<long, long>();
		Dictionary<long, long> _canClaimTimes = new Dictionary<long, long>();

		public long GetReceivedTimesById(long internalId)
		{
			long times = 0;
			_receivedTimes.TryGetValue(internalId, out times);
			return times;
		}

		public long GetCanClaimTimesById(long internalId)
		{
			long times = 0;
			_canClaimTimes.TryGetValue(internalId, out times);
			return times;
		}

		public void Decode(Hashtable data)
		{
			DatabaseTools.UpdateData(data, "uid", ref uid);
			DecodeTimes(data["received"] as Hashtable, _receivedTimes);
			DecodeTimes(data["can_claim"] as Hashtable, _canClaimTimes);
		}

		static void DecodeTimes(Hashtable times, Dictionary<long, long> dict)
		{
			// A map missing from the row keeps its old counts; a present one is rebuilt from
			// scratch, so an empty table clears it.
			if (times == null)
				return;
			dict.Clear();
			foreach (DictionaryEntry entry in times)
			{
				long internalId = 0, count = 0;
				// Entries whose key is not a number or whose value fails to read are dropped.
				if (long.TryParse(entry.Key.ToString(), out internalId) && DatabaseTools.UpdateData(entry.Value, ref count))
					dict[internalId] = count;
			}
		}
	}
}
