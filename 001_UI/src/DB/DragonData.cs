/*
 * Decodes a dragon row into scalar fields, benefits per usage, emblem slots and skill bars. Each
 * scalar reports its own change. The benefits, emblems and skill bars are rebuilt whole whenever
 * their table is present, and then count as changed.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的龙（data里的"dragon"），按uid存：各徽章槽装的徽章物品（"emblems"：槽 -> item_id，槽从0起）和技能栏（"skill_bar"）。
	/// </summary>
	public class DragonData
	{
		/// <summary>龙的倾向（"tendency"），决定龙的形象。</summary>
		public enum Tendency
		{
			normal = 0,
		}

		/// <summary>龙按用途给的加成（"benefits"：用途 gather/attack/attack_monster/defend -> {benefit id: 值}）。</summary>
		public class DragonBenefits
		{
			public Dictionary<string, Dictionary<long, float>> datas = new Dictionary<string, Dictionary<long, float>>();

			public bool Decode(Hashtable data)
			{
				// Rebuilds every usage from scratch, and a usage whose value is not a table still
				// gets an empty entry.
				datas.Clear();
				foreach (DictionaryEntry usage in data)
				{
					Dictionary<long, float> values = new Dictionary<long, float>();
					Hashtable rows = usage.Value as Hashtable;
					if (rows != null)
					{
						foreach (DictionaryEntry entry in rows)
						{
							long benefitId = 0;
							float value = 0;
							// The non-short-circuit | runs both reads, so an entry is kept if
							// either read changed from 0. For example, key "5" with value 0 stores
							// 5 -> 0, and key "0" with value 1.5 stores 0 -> 1.5, but key "0" with
							// value 0 is dropped.
							if (DatabaseTools.UpdateData(entry.Key, ref benefitId) | DatabaseTools.UpdateData(entry.Value, ref value))
							{
								values[benefitId] = value;
							}
						}
					}
					datas[usage.Key.ToString()] = values;
				}
				return true;
			}
		}

		public long Uid;
		public long Level;
		public Tendency tendency;
		/// <summary>龙所在的行军（"march_id"），不在行军中时为0。</summary>
		public long MarchId;
		/// <summary>龙幻影结束的时间（"phantom_end_time"，秒）。</summary>
		public long PhantomEndTime;
		public DragonBenefits benefits = new DragonBenefits();
		public Dictionary<long, long> EmblemDic = new Dictionary<long, long>();
		public DragonSkills Skills = new DragonSkills();

		public bool Decode(Hashtable data)
		{
			bool ret = DatabaseTools.UpdateData(data, "uid", ref Uid);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			ret |= DatabaseTools.UpdateData(data, "tendency", ref tendency);
			ret |= DatabaseTools.UpdateData(data, "march_id", ref MarchId);
			ret |= DatabaseTools.UpdateData(data, "phantom_end_time", ref PhantomEndTime);
			if (data["benefits"] is Hashtable)
			{
				ret |= benefits.Decode((Hashtable)data["benefits"]);
			}
			Hashtable emblems = data["emblems"] as Hashtable;
			if (emblems != null)
			{
				EmblemDic.Clear();
				foreach (DictionaryEntry entry in emblems)
				{
					// Slots start at 0: -1 lets UpdateData report the slot 0 as read.
					long slot = -1;
					long itemId = 0;
					if (DatabaseTools.UpdateData(entry.Key, ref slot) && DatabaseTools.UpdateData(entry.Value, ref itemId))
					{
						EmblemDic[slot] = itemId;
					}
				}
				// The emblem map counts as changed whenever it is present, even when it is
				// identical.
				ret = true;
			}
			// A missing skill_bar keeps the old bars, because Skills.Decode returns false on null.
			ret |= Skills.Decode(data["skill_bar"] as Hashtable);
			return ret;
		}
	}
}
