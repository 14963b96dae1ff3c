/*
 * Stores fortune herald box rows by uid. Update finds or creates each row's entry and raises
 * onDataChanged with it only when FortuneHeraldBoxData.Decode reports a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 秘藏宝箱表（data里的"fortune_herald_box"，按uid存）。
	/// </summary>
	public class FortuneHeraldBoxDB
	{
		Dictionary<long, FortuneHeraldBoxData> _datas = new Dictionary<long, FortuneHeraldBoxData>();

		public event Action<FortuneHeraldBoxData> onDataChanged;

		public FortuneHeraldBoxData GetFortuneHeraldBoxData(long uid)
		{
			FortuneHeraldBoxData data = null;
			_datas.TryGetValue(uid, out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long uid = 0;
				// Rows without a readable uid, or with uid 0, are skipped.
				if (!DatabaseTools.UpdateData(row, "uid", ref uid))
					continue;
				FortuneHeraldBoxData data = GetFortuneHeraldBoxData(uid);
				if (data == null)
				{
					data = new FortuneHeraldBoxData();
					_datas.Add(uid, data);
				}
				if (data.Decode(row) && onDataChanged != null)
					onDataChanged(data);
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
