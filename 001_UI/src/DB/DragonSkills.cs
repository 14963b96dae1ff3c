/*
 * Holds one list of skill ids per usage name and rebuilds all of them from a skill_bar table.
 * GetSkillBar returns null for a null or unknown usage.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 龙的技能栏（"skill_bar"）：每种用途（如"attack"、"defend"）一栏技能id。
	/// </summary>
	public class DragonSkills
	{
		Dictionary<string, List<long>> _skillBars = new Dictionary<string, List<long>>();

		public List<long> GetSkillBar(string usability)
		{
			List<long> bar = null;
			if (usability != null)
			{
				_skillBars.TryGetValue(usability, out bar);
			}
			return bar;
		}

		public bool Decode(Hashtable skillBars)
		{
			if (skillBars == null)
			{
				return false;
			}
			_skillBars.Clear();
			foreach (DictionaryEntry entry in skillBars)
			{
				List<long> bar = new List<long>();
				ArrayList ids = entry.Value as ArrayList;
				if (ids != null)
				{
					foreach (object id in ids)
					{
						long skillId = 0;
						// An id that cannot be read still takes its place as 0, which keeps the
						// positions in the bar.
						DatabaseTools.UpdateData(id, ref skillId);
						bar.Add(skillId);
					}
				}
				_skillBars[entry.Key.ToString()] = bar;
			}
			return true;
		}
	}
}
