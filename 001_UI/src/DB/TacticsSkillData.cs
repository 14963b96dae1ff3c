/*
 * Holds one skill's owner, id and level, read from a server row; Decode reports a change when
 * UpdateData returns true for any of the three keys.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家一个战术技能的等级（data里的"tactics_skill"），按uid+skill_id（army_skill的internalId）存。
	/// </summary>
	public class TacticsSkillData
	{
		public long uid;
		public long skillId;
		public long Level;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "skill_id", ref skillId);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			return ret;
		}
	}
}
