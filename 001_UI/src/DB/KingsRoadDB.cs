/*
 * The row object exists from construction and after Clear, so Data is never null; every row
 * decodes into it and fires the event.
 */
using System;
using System.Collections;

namespace DB
{
	/// <summary>
	/// 国王之路表（data里的"kings_road"）：只存自己的一行；每次更新触发onDataUpdate。
	/// </summary>
	public class KingsRoadDB
	{
		KingsRoadData _data = new KingsRoadData();

		public event Action<KingsRoadData> onDataUpdate;

		public KingsRoadData Data
		{
			get { return _data; }
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				_data.Decode(row);
				if (onDataUpdate != null)
					onDataUpdate(_data);
			}
		}

		public void Clear()
		{
			// Earlier references keep the old object after this swap.
			_data = new KingsRoadData();
		}
	}
}
