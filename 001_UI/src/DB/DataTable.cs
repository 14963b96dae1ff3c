/*
 * Generic keyed store that Update fills from server rows. Each row's key column picks or creates
 * an entry, the decode delegate passed in by the subclass writes the fields and reports a change,
 * and the events fire per row. Rows without a readable key are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 按一列（如uid、city_id）存放的服务器数据表。Update解出每一行：新行先建，
	/// 每行都触发onDataUpdate，有变化的行再触发onDataChanged。
	/// </summary>
	public class DataTable<T> where T : class, new()
	{
		readonly string _keyName;
		readonly Func<T, Hashtable, bool> _decode;
		protected Dictionary<long, T> _datas = new Dictionary<long, T>();

		public event Action<long> onDataChanged;
		public event Action<long> onDataUpdate;

		public DataTable(string keyName, Func<T, Hashtable, bool> decode)
		{
			_keyName = keyName;
			_decode = decode;
		}

		public Dictionary<long, T> datas
		{
			get { return _datas; }
		}

		public T Get(long key)
		{
			T data = null;
			_datas.TryGetValue(key, out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long key = 0;
				// Because key starts at 0 and UpdateData reports only a change, a row whose key is
				// 0 is skipped as well.
				if (!DatabaseTools.UpdateData(row, _keyName, ref key))
				{
					continue;
				}
				T data = Get(key);
				if (data == null)
				{
					data = new T();
					_datas.Add(key, data);
				}
				bool changed = _decode(data, row);
				if (onDataUpdate != null)
				{
					onDataUpdate(key);
				}
				if (changed && onDataChanged != null)
				{
					onDataChanged(key);
				}
			}
		}

		protected void RaiseDataChanged(long key)
		{
			if (onDataChanged != null)
			{
				onDataChanged(key);
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
