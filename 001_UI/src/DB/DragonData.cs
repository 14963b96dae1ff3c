using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的龙（data里的"dragon"），按uid存：各徽章槽装的徽章物品（"emblems"：槽 -> item_id，槽从0起）和技能栏（"skill_bar"）。
	/// </summary>
	public class DragonData
	{
		public long Uid;
		public Dictionary<long, long> EmblemDic = new Dictionary<long, long>();
		public DragonSkills Skills = new DragonSkills();

		public bool Decode(Hashtable data)
		{
			bool ret = DatabaseTools.UpdateData(data, "uid", ref Uid);
			Hashtable emblems = data["emblems"] as Hashtable;
			if (emblems != null)
			{
				EmblemDic.Clear();
				foreach (DictionaryEntry entry in emblems)
				{
					long slot = 0;
					long itemId = 0;
					if (DatabaseTools.UpdateData(entry.Key, ref slot) && DatabaseTools.UpdateData(entry.Value, ref itemId))
					{
						EmblemDic[slot] = itemId;
					}
				}
				ret = true;
			}
			ret |= Skills.Decode(data["skill_bar"] as Hashtable);
			return ret;
		}
	}
}
