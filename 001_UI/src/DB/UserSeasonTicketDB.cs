/*
 * Caches one season-ticket row per activity_id and raises onDataChanged for each row whose decode
 * reports a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 通行证表（data里的"user_season_ticket"，键activity_id）：有变化的行触发onDataChanged。
	/// </summary>
	public class UserSeasonTicketDB
	{
		Dictionary<long, UserSeasonTicketData> _datas = new Dictionary<long, UserSeasonTicketData>();

		public event Action<UserSeasonTicketData> onDataChanged;

		/// <summary>
		/// Returns null when no row for the activity has arrived yet.
		/// </summary>
		public UserSeasonTicketData GetMySeasonTicketData(long activityId)
		{
			UserSeasonTicketData data = null;
			_datas.TryGetValue(activityId, out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long activityId = 0;
				// Rows whose activity_id read reports false are skipped; a new entry is added
				// before decoding, so it stays even if no event fires.
				if (!DatabaseTools.UpdateData(row, "activity_id", ref activityId))
					continue;
				UserSeasonTicketData data = GetMySeasonTicketData(activityId);
				if (data == null)
				{
					data = new UserSeasonTicketData();
					_datas.Add(activityId, data);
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
