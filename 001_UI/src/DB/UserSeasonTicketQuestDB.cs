/*
 * Caches season-ticket challenge progress by quest_id and raises onDataChanged for each row whose
 * decode reports a change. GetQuestDataList lines the cache up against a list of challenge
 * configs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 通行证挑战表（data里的"user_season_ticket_quest"，键quest_id）：有变化的行触发onDataChanged。
	/// </summary>
	public class UserSeasonTicketQuestDB
	{
		Dictionary<long, UserSeasonTicketQuestData> _datas = new Dictionary<long, UserSeasonTicketQuestData>();

		public event Action<UserSeasonTicketQuestData> onDataChanged;

		public UserSeasonTicketQuestData Get(long questId)
		{
			UserSeasonTicketQuestData data = null;
			_datas.TryGetValue(questId, out data);
			return data;
		}

		/// <summary>与挑战列表逐一对应的进度，没有进度的挑战为null。</summary>
		public List<UserSeasonTicketQuestData> GetQuestDataList(List<HonorPassChallengeInfo> challengeInfoList)
		{
			List<UserSeasonTicketQuestData> list = new List<UserSeasonTicketQuestData>();
			for (int i = 0; i < challengeInfoList.Count; i++)
			{
				// Keeps the input's length and order: for challenges [A, B] where only B has
				// progress, the result is [null, dataB].
				list.Add(Get(challengeInfoList[i].internalId));
			}
			return list;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long questId = 0;
				// Rows whose quest_id read reports false are skipped; new entries are added before
				// decoding.
				if (!DatabaseTools.UpdateData(row, "quest_id", ref questId))
					continue;
				UserSeasonTicketQuestData data = Get(questId);
				if (data == null)
				{
					data = new UserSeasonTicketQuestData();
					_datas.Add(questId, data);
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
