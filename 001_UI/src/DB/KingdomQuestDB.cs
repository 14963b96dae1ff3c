/*
 * Keeps quest cards in a map keyed by slot; Update creates or decodes cards, and GetDataList
 * filters them by star and sorts them by slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 王国动员任务板（data里的"kingdom_quest"），按slot存；行有变化时onDataChanged带上该行。
	/// </summary>
	public class KingdomQuestDB
	{
		Dictionary<long, KingdomQuestData> _datas = new Dictionary<long, KingdomQuestData>();

		public event Action<KingdomQuestData> onDataChanged;

		public KingdomQuestData Get(long slot)
		{
			KingdomQuestData data = null;
			// Unknown slots give null.
			_datas.TryGetValue(slot, out data);
			return data;
		}

		/// <summary>
		/// The cards of one tab, by slot: tab 0 lists all of them, tab n the quests of n stars.
		/// </summary>
		public List<KingdomQuestData> GetDataList(int star)
		{
			List<KingdomQuestData> list = new List<KingdomQuestData>();
			foreach (KingdomQuestData data in _datas.Values)
			{
				KDActivityTaskInfo info = data.TaskInfo;
				// Cards with no task config appear only on tab 0.
				if (star == 0 || (info != null && info.Star == star))
				{
					list.Add(data);
				}
			}
			list.Sort((a, b) => a.SlotID.CompareTo(b.SlotID));
			return list;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long slot = 0;
				if (!DatabaseTools.UpdateData(row, "slot", ref slot))
				{
					continue;
				}
				// A new card is stored before decoding, so it stays in the table even when Decode
				// reports no change and no event fires.
				KingdomQuestData data = Get(slot);
				if (data == null)
				{
					data = new KingdomQuestData();
					_datas.Add(slot, data);
				}
				if (data.Decode(row) && onDataChanged != null)
				{
					onDataChanged(data);
				}
			}
		}

		public void Clear()
		{
			// Cards are only removed here; rows never delete one.
			_datas.Clear();
		}
	}
}
