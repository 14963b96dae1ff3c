/*
 * Holds quest rows keyed by quest_id through the DataTable base, with two filters over all stored
 * quests.
 */
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家任务表（data里的"quest"），按quest_id存；有变化的行触发onDataChanged(quest_id)。
	/// </summary>
	public class QuestDB : DataTable<QuestData>
	{
		public QuestDB() : base("quest_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>类型不低于type的任务（同一类任务的编号从type起）。</summary>
		public List<QuestData> GetDatas(int type)
		{
			List<QuestData> list = new List<QuestData>();
			foreach (QuestData data in _datas.Values)
			{
				// The bound is inclusive: GetDatas(3) keeps types 3, 4 and above.
				if (data.Type >= type)
				{
					list.Add(data);
				}
			}
			return list;
		}

		/// <summary>还在进行中的任务组任务。</summary>
		public List<QuestData> GroupQuests
		{
			get
			{
				List<QuestData> list = new List<QuestData>();
				foreach (QuestData data in _datas.Values)
				{
					// Only group quests with status 0 are kept, so finished ones drop out once
					// their status changes.
					if (data.groupId != 0 && data.Status == 0)
					{
						list.Add(data);
					}
				}
				return list;
			}
		}
	}
}
