/*
 * Keeps one IapLuckyCardData, created on the first row; each row is decoded into it and the event
 * then fires, whether or not anything changed.
 */
using System;
using System.Collections;

namespace DB
{
	/// <summary>
	/// 幸运翻牌表（data里的"iap_lucky_card"）：只存自己的一行；每次写入后触发onDataChanged。
	/// </summary>
	public class IapLuckyCardDB
	{
		IapLuckyCardData _data;

		public event Action<IapLuckyCardData> onDataChanged;

		public IapLuckyCardData Get()
		{
			return _data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				if (_data == null)
					_data = new IapLuckyCardData();
				_data.Decode(row);
				if (onDataChanged != null)
					onDataChanged(_data);
			}
		}

		public void Clear()
		{
			// After Clear, Get returns null until another row arrives.
			_data = null;
		}
	}
}
