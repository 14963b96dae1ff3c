/*
 * Caches tactics skill levels keyed by the pair of uid and skill id, so several players' skills
 * can be held together. Update skips rows missing either key, creates an entry the first time a
 * pair appears, and raises onDataChanged with the object only when Decode reports a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 战术技能表（data里的"tactics_skill"），按uid+skill_id存；有变化的行触发onDataChanged。
	/// </summary>
	public class TacticsSkillDB
	{
		Dictionary<KeyValuePair<long, long>, TacticsSkillData> _datas = new Dictionary<KeyValuePair<long, long>, TacticsSkillData>();

		public event Action<TacticsSkillData> onDataChanged;

		public TacticsSkillData Get(long uid, long skillId)
		{
			TacticsSkillData data = null;
			// KeyValuePair compares both parts, so a new pair with the same numbers finds the
			// stored entry.
			_datas.TryGetValue(new KeyValuePair<long, long>(uid, skillId), out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long uid = 0;
				long skillId = 0;
				if (!DatabaseTools.UpdateData(row, "uid", ref uid) || !DatabaseTools.UpdateData(row, "skill_id", ref skillId))
				{
					continue;
				}
				KeyValuePair<long, long> key = new KeyValuePair<long, long>(uid, skillId);
				TacticsSkillData data = null;
				if (!_datas.TryGetValue(key, out data))
				{
					data = new TacticsSkillData();
					_datas.Add(key, data);
				}
				if (data.Decode(row) && onDataChanged != null)
				{
					onDataChanged(data);
				}
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
