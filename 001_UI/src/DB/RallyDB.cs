/*
 * Holds rally rows keyed by rally_id through the DataTable base; the helpers copy out keys or
 * values or test the rallies one by one.
 */
using System;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 集结表（"rally"，键rally_id）。
	/// </summary>
	public class RallyDB : DataTable<RallyData>
	{
		public RallyDB() : base("rally_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>所有集结的rally_id。</summary>
		public List<long> rallys
		{
			// Returns a new list on each call, so callers may change it.
			get { return new List<long>(_datas.Keys); }
		}

		/// <summary>该玩家正被集结。</summary>
		public bool IsTargetUserBeRallied(long uid)
		{
			return Predicate(data => data.targetUid == uid);
		}

		public List<RallyData> GetAllRallyes()
		{
			return new List<RallyData>(_datas.Values);
		}

		/// <summary>有一个集结满足条件。</summary>
		public bool Predicate(Func<RallyData, bool> match)
		{
			// Stops at the first match; an empty table gives false.
			foreach (RallyData data in _datas.Values)
			{
				if (match(data))
				{
					return true;
				}
			}
			return false;
		}
	}
}
