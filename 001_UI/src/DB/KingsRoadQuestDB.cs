/*
 * Keeps Kings Road quest rows in memory by quest id. Update walks the rows from DBManager.Rows,
 * creates an entry the first time an id appears, and decodes into that same object afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 国王之路任务表（data里的"kings_road_quest"，键quest_id）：每解出一行触发onDataUpdate。
	/// </summary>
	public class KingsRoadQuestDB
	{
		Dictionary<long, KingsRoadQuestData> _datas = new Dictionary<long, KingsRoadQuestData>();

		public event Action<KingsRoadQuestData> onDataUpdate;

		public KingsRoadQuestData Get(long questId)
		{
			KingsRoadQuestData data = null;
			_datas.TryGetValue(questId, out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long questId = 0;
				if (!DatabaseTools.UpdateData(row, "quest_id", ref questId))
					continue;
				KingsRoadQuestData data = Get(questId);
				if (data == null)
				{
					data = new KingsRoadQuestData();
					_datas.Add(questId, data);
				}
				data.Decode(row);
				// Raised for every decoded row, whether or not Decode reported a change, unlike
				// the other tables here.
				if (onDataUpdate != null)
					onDataUpdate(data);
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
