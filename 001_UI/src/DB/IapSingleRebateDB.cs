/*
 * Holds one IapSingleRebateData, created on the first row; each row is decoded into it and the
 * event fires after every row, changed or not.
 */
using System;
using System.Collections;

namespace DB
{
	/// <summary>
	/// 单笔充值返利表（data里的"iap_single_rebate"）：只存自己的一行；每次写入后触发onDataChanged。
	/// </summary>
	public class IapSingleRebateDB
	{
		IapSingleRebateData _data;

		public event Action<IapSingleRebateData> onDataChanged;

		public IapSingleRebateData Get()
		{
			return _data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				if (_data == null)
					_data = new IapSingleRebateData();
				_data.Decode(row);
				if (onDataChanged != null)
					onDataChanged(_data);
			}
		}

		public void Clear()
		{
			// Get returns null after Clear until the next row.
			_data = null;
		}
	}
}
