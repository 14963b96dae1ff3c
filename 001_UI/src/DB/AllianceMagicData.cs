/*
 * One alliance magic's caster alliance, target player and end time, merged from a server row;
 * Decode reports whether any field reported a change.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟魔法（data里的"alliance_magic"），按magic_id存：施放到哪个玩家身上，何时结束。
	/// </summary>
	public class AllianceMagicData
	{
		public long magicId;
		public long allianceId;
		public long targetUid;
		/// <summary>
		/// Compared against the server timestamp in AllianceMagicDB.
		/// </summary>
		public long endTime;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "magic_id", ref magicId);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
			ret |= DatabaseTools.UpdateData(data, "target_uid", ref targetUid);
			ret |= DatabaseTools.UpdateData(data, "end_time", ref endTime);
			return ret;
		}
	}
}
