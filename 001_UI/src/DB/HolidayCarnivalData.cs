/*
 * Decodes a row into currency totals and two per-item bought-count maps, which the getters read
 * with 0 for unknown items.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的节日狂欢数据（data里的"holiday_carnival"）：特殊货币已领/未领数量、普通货币已领数量，以及
	/// 特殊/普通商店里各商品（internalId）已买的次数。
	/// </summary>
	public class HolidayCarnivalData
	{
		public long uid;
		long _specialCurrencyReceived;
		long _specialCurrencyNonReceived;
		long _normalCurrencyReceived;
		Dictionary<long, long> _specialItemsBought = new Dictionary<long, long>();
		Dictionary<long, long> _normalItemsBought = new Dictionary<long, long>();

		public long GetReceivedSpecialCurrencyAmount()
		{
			return _specialCurrencyReceived;
		}

		public long GetNonReceivedSpecialCurrencyAmount()
		{
			return _specialCurrencyNonReceived;
		}

		public long GetNormalCurrencyReceived()
		{
			return _normalCurrencyReceived;
		}

		public long GetSpecialItemBoughtCount(long internalId)
		{
			long count;
			return _specialItemsBought.TryGetValue(internalId, out count) ? count : 0;
		}

		public long GetNormalItemBoughtCount(long internalId)
		{
			long count;
			return _normalItemsBought.TryGetValue(internalId, out count) ? count : 0;
		}

		public void Decode(Hashtable data)
		{
			// Each read's result is ignored, so Decode gives callers no change signal.
			DatabaseTools.UpdateData(data, "uid", ref uid);
			DatabaseTools.UpdateData(data, "special_currency_received", ref _specialCurrencyReceived);
			DatabaseTools.UpdateData(data, "special_currency_non_received", ref _specialCurrencyNonReceived);
			DatabaseTools.UpdateData(data, "normal_currency_received", ref _normalCurrencyReceived);
			ReadCounts(data["special_items_bought"] as Hashtable, _specialItemsBought);
			ReadCounts(data["normal_items_bought"] as Hashtable, _normalItemsBought);
		}

		static void ReadCounts(Hashtable counts, Dictionary<long, long> target)
		{
			// A missing or non-table entry leaves the old counts untouched; a present one replaces
			// them all, so an empty table clears that shop's counts.
			if (counts == null)
				return;
			target.Clear();
			foreach (DictionaryEntry entry in counts)
			{
				long id = 0;
				long count = 0;
				// Both reads ignore their result, so every entry writes a count under whatever id
				// the conversion leaves, starting from 0; an id repeated after conversion keeps
				// the last count.
				DatabaseTools.UpdateData(entry.Key, ref id);
				DatabaseTools.UpdateData(entry.Value, ref count);
				target[id] = count;
			}
		}
	}
}
