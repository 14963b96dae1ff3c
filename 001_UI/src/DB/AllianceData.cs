/*
 * Holds one alliance's decoded fields, its alliance 1v1 shop sale counts and a nested member table
 * keyed by uid. Decode merges one server row into these fields and reports whether any listed
 * field or the sale table was taken in. Members are passed on to the nested table separately.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟（data里的"alliance"），按alliance_id存。
	/// </summary>
	public class AllianceData
	{
		public long allianceId;
		public string allianceFullName = string.Empty;
		public string allianceAcronym = string.Empty;
		public long allianceSymbolCode;
		public long creatorId;
		public long avaCoin;
		/// <summary>
		/// 联盟1v1商店里每件物品（item id）已兑换的数量（"ava_item_sale_amount"）。
		/// </summary>
		public System.Collections.Generic.Dictionary<long, long> avaItemSaleAmount = new System.Collections.Generic.Dictionary<long, long>();
		public DataTable<AllianceMemberData> members = new DataTable<AllianceMemberData>("uid", (data, row) => data.Decode(row));

		/// <summary>
		/// 本机玩家在这个联盟里的成员信息；不是成员时为null。
		/// </summary>
		public AllianceMemberData GetSelfMemberData()
		{
			return members.Get(PlayerData.inst.uid);
		}

		public bool Decode(Hashtable data)
		{
			// Non-short-circuit |= is used so that every key is read even after an earlier one
			// reports a change.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
			ret |= DatabaseTools.UpdateData(data, "name", ref allianceFullName);
			ret |= DatabaseTools.UpdateData(data, "acronym", ref allianceAcronym);
			ret |= DatabaseTools.UpdateData(data, "symbol_code", ref allianceSymbolCode);
			ret |= DatabaseTools.UpdateData(data, "creator_id", ref creatorId);
			ret |= DatabaseTools.UpdateData(data, "ava_coin", ref avaCoin);
			// The sale table is replaced as a whole when present; when it is absent, the old
			// counts stay. A key or value that fails to parse is stored as 0.
			Hashtable saleAmount = data["ava_item_sale_amount"] as Hashtable;
			if (saleAmount != null)
			{
				avaItemSaleAmount.Clear();
				foreach (DictionaryEntry entry in saleAmount)
				{
					long itemId = 0, amount = 0;
					long.TryParse(entry.Key.ToString(), out itemId);
					long.TryParse(entry.Value.ToString(), out amount);
					avaItemSaleAmount[itemId] = amount;
				}
				// This counts as a change whenever the table is present, even if its contents are
				// identical.
				ret = true;
			}
			if (data.ContainsKey("members"))
			{
				// Member changes do not affect the returned flag.
				members.Update(data["members"], 0);
			}
			return ret;
		}
	}
}
