namespace DB
{
	/// <summary>
	/// 王国复兴任务进度（data里的"kingdom_revolution"），按quest_id存。
	/// </summary>
	public class KingdomRevolutionDB : DataTable<KingdomRevolutionData>
	{
		public KingdomRevolutionDB() : base("quest_id", (data, row) => data.Decode(row))
		{
		}

		public KingdomRevolutionData GetData(long questId)
		{
			return Get(questId);
		}

		/// <summary>True when a task is done and its reward not yet claimed.</summary>
		public bool CheckNotify()
		{
			foreach (KingdomRevolutionData data in _datas.Values)
			{
				if (data.State == KRTaskState.Done)
				{
					return true;
				}
			}
			return false;
		}
	}
}
