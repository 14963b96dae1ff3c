/*
 * Holds one GoldBoxData, created on the first row and decoded in place by every later row; Clear
 * drops it, so the getter returns null until rows arrive again.
 */
using System;
using System.Collections;

namespace DB
{
	/// <summary>
	/// 金宝箱表（data里的"gold_box"）：只存自己的一行；有变化时触发onDataChanged。
	/// </summary>
	public class GoldBoxDB
	{
		GoldBoxData _data;

		public event Action<GoldBoxData> onDataChanged;

		public GoldBoxData GetMyGoldBoxData()
		{
			return _data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				if (_data == null)
					_data = new GoldBoxData();
				if (_data.Decode(row) && onDataChanged != null)
					onDataChanged(_data);
			}
		}

		public void Clear()
		{
			_data = null;
		}
	}
}
