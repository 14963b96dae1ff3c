/*
 * Log table keyed by log_id, built on DataTable, with a newest-first list view.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 王国动员记录（data里的"kingdom_quest_log"），按log_id存。
	/// </summary>
	public class KingdomQuestLogDB : DataTable<KingdomQuestLogData>
	{
		public KingdomQuestLogDB() : base("log_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>The entries, newest first.</summary>
		public List<KingdomQuestLogData> GetDataList()
		{
			List<KingdomQuestLogData> list = new List<KingdomQuestLogData>(_datas.Values);
			// Descending mtime: entries at 100, 300 and 200 come back as 300, 200, 100.
			list.Sort((a, b) => b.mtime.CompareTo(a.mtime));
			return list;
		}
	}
}
