using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// The gems set in the slots of one piece of equipment (its row's "inlaid_gems": {slot: gem_id},
	/// slots numbered from 1).
	/// </summary>
	public class InlaidGems
	{
		public Dictionary<int, long> slots = new Dictionary<int, long>();

		public void Decode(Hashtable data)
		{
			slots.Clear();
			foreach (DictionaryEntry entry in data)
			{
				int slot = 0;
				long gemId = 0;
				DatabaseTools.UpdateData(entry.Key, ref slot);
				DatabaseTools.UpdateData(entry.Value, ref gemId);
				if (gemId > 0)
					slots[slot] = gemId;
			}
		}

		/// <summary>The gem in the slot, null when the slot is empty.</summary>
		public GemData GetGemOnSlot(int slot)
		{
			long gemId;
			return slots.TryGetValue(slot, out gemId) ? DBManager.inst.DB_Gems.Get(gemId) : null;
		}

		/// <summary>The gems set in the piece, by slot.</summary>
		public List<GemData> GetAllGemData()
		{
			List<int> keys = new List<int>(slots.Keys);
			keys.Sort();
			List<GemData> list = new List<GemData>();
			foreach (int slot in keys)
			{
				GemData gem = GetGemOnSlot(slot);
				if (gem != null)
					list.Add(gem);
			}
			return list;
		}
	}
}
