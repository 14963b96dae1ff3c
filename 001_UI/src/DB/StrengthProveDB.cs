/*
 * Keeps a single strength prove row. Every row Update sees decodes into the same object, created
 * on first use, so when there are several rows the later keys win.
 */
using System;
using System.Collections;

namespace DB
{
	/// <summary>
	/// 力量证明表（data里的"strength_prove"）：只存自己的一行；有变化时触发onDataChanged。
	/// </summary>
	public class StrengthProveDB
	{
		StrengthProveData _data;

		public event Action<StrengthProveData> onDataChanged;

		public StrengthProveData Get()
		{
			return _data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				if (_data == null)
					_data = new StrengthProveData();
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
