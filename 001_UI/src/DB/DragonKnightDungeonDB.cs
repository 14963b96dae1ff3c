/*
 * Dungeon save table keyed by uid. It re-raises the base key event with the stored row, and
 * lookups map uid 0 to the player's own uid.
 */
using System;

namespace DB
{
	/// <summary>龙骑士地下城存档表，按uid存；uid为0时为自己的。每行更新触发onDataUpdate(行)。</summary>
	public class DragonKnightDungeonDB : DataTable<DragonKnightDungeonData>
	{
		public new event Action<DragonKnightDungeonData> onDataUpdate;

		public DragonKnightDungeonDB() : base("uid", (data, row) => data.Decode(row))
		{
			base.onDataUpdate += key =>
			{
				if (onDataUpdate != null)
					onDataUpdate(Get(key));
			};
		}

		public DragonKnightDungeonData GetDragonKnightDungeonData(long uid)
		{
			return Get(uid == 0 ? PlayerData.inst.uid : uid);
		}
	}
}
