/*
 * Alliance magics keyed by magic_id.
 */
namespace DB
{
	/// <summary>
	/// 联盟魔法表（"alliance_magic"，键magic_id）。
	/// </summary>
	public class AllianceMagicDB : DataTable<AllianceMagicData>
	{
		public AllianceMagicDB() : base("magic_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>
		/// 有未结束的联盟魔法施放在本机玩家身上，此时不能进入联盟1v1。
		/// </summary>
		public bool HasAlliance1v1ForbiddenMagic()
		{
			foreach (AllianceMagicData data in _datas.Values)
			{
				// The comparison is strict: a magic ending exactly at the server timestamp no
				// longer blocks, so end 1000 at time 1000 gives false.
				if (data.targetUid == PlayerData.inst.uid && data.endTime > NetServerTime.inst.ServerTimestamp)
				{
					return true;
				}
			}
			return false;
		}
	}
}
