/*
 * Keeps one HolidayCarnivalData, made on the first row and decoded in place afterwards.
 */
using System;
using System.Collections;

namespace DB
{
	/// <summary>
	/// 节日狂欢表（data里的"holiday_carnival"）：只存自己的一行；每次更新后触发OnDataUpdated。
	/// </summary>
	public class HolidayCarnivalDB
	{
		HolidayCarnivalData _data;

		public event Action OnDataUpdated;

		public HolidayCarnivalData GetHolidayCarnivalData()
		{
			return _data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				if (_data == null)
					_data = new HolidayCarnivalData();
				_data.Decode(row);
			}
			// Fires once per Update, after all rows, even when none came, so listeners may still
			// see null data.
			if (OnDataUpdated != null)
				OnDataUpdated();
		}

		public void Clear()
		{
			_data = null;
		}
	}
}
