using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// The player's gems (data table "gem", key "gem_id"); a row with "removed": true or quantity 0
	/// drops the gem (eaten by an upgrade, smelted).
	/// </summary>
	public class GemDB : DataTable<GemData>
	{
		public GemDB() : base("gem_id", (data, row) => data.Decode(row))
		{
		}

		public new void Update(object orgData, long updateTime)
		{
			ArrayList kept = new ArrayList();
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long id = 0;
				bool removed = false;
				long quantity = 1;
				DatabaseTools.UpdateData(row, "gem_id", ref id);
				DatabaseTools.UpdateData(row, "removed", ref removed);
				DatabaseTools.UpdateData(row, "quantity", ref quantity);
				if ((removed || quantity <= 0) && _datas.Remove(id))
				{
					RaiseDataChanged(id);
				}
				else if (!removed && quantity > 0)
				{
					kept.Add(row);
				}
			}
			base.Update(kept, updateTime);
		}

		/// <summary>The player's gems held by the kind of slot holder, by gem id.</summary>
		public List<GemData> GetGemsBySlotType(GemConstant.SlotType slotType)
		{
			List<GemData> list = new List<GemData>();
			foreach (GemData gem in _datas.Values)
			{
				if (gem.uid == PlayerData.inst.uid && gem.SlotType == slotType)
					list.Add(gem);
			}
			list.Sort((a, b) => a.ID.CompareTo(b.ID));
			return list;
		}

		/// <summary>The gems that can be eaten (smelted, or fed to an upgrade): not in a slot, and not the gem excludeId.</summary>
		public List<GemData> GetEdibleGems(GemConstant.SlotType slotType, long excludeId)
		{
			return GetGemsBySlotType(slotType).FindAll(x => !x.Inlaid && x.ID != excludeId);
		}

		/// <summary>The gems that have gained no experience yet (a new craft).</summary>
		public List<GemData> GetAllNoExpGems(GemConstant.SlotType slotType)
		{
			return GetGemsBySlotType(slotType).FindAll(x => x.Exp == 0);
		}
	}
}
