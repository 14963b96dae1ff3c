/*
 * Holds the day's activity points and, per chest, the points needed and an opened flag, refilled
 * by Update from server rows and read by HadReadyOpenChest. The two chest lists run in parallel by
 * index.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 每日活跃（data里的"daily_actives"）：今天的活跃点数points，和各宝箱所需点数及是否已开：
	/// {"points": n, "chests": [{"points": 20, "opened": 0}, ...]}。
	/// </summary>
	public class DailyActivesDB
	{
		public long points;
		readonly List<long> _chestPoints = new List<long>();
		readonly List<bool> _chestOpened = new List<bool>();

		/// <summary>有点数已够、还没开的宝箱。</summary>
		public bool HadReadyOpenChest()
		{
			// Example: with 25 points, a closed chest needing 20 gives true, but a closed chest
			// needing 40 does not.
			for (int i = 0; i < _chestPoints.Count; i++)
			{
				if (!_chestOpened[i] && points >= _chestPoints[i])
				{
					return true;
				}
			}
			return false;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				DatabaseTools.UpdateData(row, "points", ref points);
				ArrayList chests = row["chests"] as ArrayList;
				if (chests == null)
				{
					continue;
				}
				// A row without "chests" keeps the old lists, while a row with it replaces them
				// whole.
				_chestPoints.Clear();
				_chestOpened.Clear();
				foreach (object chest in chests)
				{
					Hashtable ht = chest as Hashtable;
					long need = 0;
					long opened = 0;
					DatabaseTools.UpdateData(ht, "points", ref need);
					DatabaseTools.UpdateData(ht, "opened", ref opened);
					_chestPoints.Add(need);
					_chestOpened.Add(opened != 0);
				}
			}
		}

		public void Clear()
		{
			points = 0;
			_chestPoints.Clear();
			_chestOpened.Clear();
		}
	}
}
