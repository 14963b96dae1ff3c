/*
 * Decodes an equipment row into fields, refine data and inlaid gems, and derives config, freeze
 * and refine status from them each time they are read.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 装备背包里的一件装备（data里的"inventory" / "dk_inventory"，按item_id存）：
	/// 它的装备表行（internalId）、强化等级、是否穿戴、调制与冻结状态。
	/// </summary>
	public class InventoryItemData
	{
		public struct Identifier
		{
			public long uid;
			public long itemId;
		}

		public BagType bagType;
		public long uid;
		public long itemId;
		public long internalId;
		public int enhanced;
		public bool isEquipped;
		public bool InSale;
		public long freezeEndTime;
		public List<int> CurrentRefineLevelList = new List<int>();
		public Dictionary<int, int> RefineTimes = new Dictionary<int, int>();
		public InlaidGems inlaidGems = new InlaidGems();

		public Identifier identifier
		{
			// Pairs uid and itemId, the two values InventoryDB's events carry.
			get { return new Identifier { uid = uid, itemId = itemId }; }
		}

		public ConfigEquipmentMainInfo equipment
		{
			// Looked up on each read from the table of this item's bag; it can be null, which
			// InventoryDB checks before use.
			get { return ConfigManager.inst.GetEquipmentMain(bagType).GetData(internalId); }
		}

		public bool IsFreeze
		{
			// Frozen only while the end time is after the current server timestamp.
			get { return freezeEndTime > NetServerTime.inst.ServerTimestamp; }
		}

		public string FreezeTime
		{
			// Passes the remaining time, which is zero or negative once the freeze has ended.
			get { return Utils.FormatTime(freezeEndTime - NetServerTime.inst.ServerTimestamp); }
		}

		/// <summary>
		/// 调制过（有任一属性的调制等级）。
		/// </summary>
		public bool IsPolished
		{
			// A level of zero means unrefined, so [0, 2, 0] counts as polished.
			get { return CurrentRefineLevelList.Exists(x => x > 0); }
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "item_id", ref itemId);
			ret |= DatabaseTools.UpdateData(data, "internal_id", ref internalId);
			ret |= DatabaseTools.UpdateData(data, "enhanced", ref enhanced);
			ret |= DatabaseTools.UpdateData(data, "equipped", ref isEquipped);
			ret |= DatabaseTools.UpdateData(data, "in_sale", ref InSale);
			ret |= DatabaseTools.UpdateData(data, "freeze_end_time", ref freezeEndTime);
			// Each collection here is replaced only when its key is present, and presence alone
			// makes Decode return true, even when it is empty.
			ArrayList refineLevels = data["refine_levels"] as ArrayList;
			if (refineLevels != null)
			{
				CurrentRefineLevelList.Clear();
				foreach (object level in refineLevels)
				{
					int value = 0;
					// Every element is appended whatever this read returns, keeping list positions
					// aligned with the row.
					DatabaseTools.UpdateData(level, ref value);
					CurrentRefineLevelList.Add(value);
				}
				ret = true;
			}
			Hashtable gems = data["inlaid_gems"] as Hashtable;
			if (gems != null)
			{
				// InlaidGems.Decode clears its slots and keeps only gem ids above zero.
				inlaidGems.Decode(gems);
				ret = true;
			}
			Hashtable refineTimes = data["refine_times"] as Hashtable;
			if (refineTimes != null)
			{
				RefineTimes.Clear();
				foreach (DictionaryEntry entry in refineTimes)
				{
					int kind = 0;
					int times = 0;
					DatabaseTools.UpdateData(entry.Key, ref kind);
					DatabaseTools.UpdateData(entry.Value, ref times);
					// A kind repeated after conversion keeps the last count.
					RefineTimes[kind] = times;
				}
				ret = true;
			}
			return ret;
		}
	}
}
