/*
 * Dragon knight table keyed by uid. It re-raises the base key event as an event carrying the row,
 * and lookups resolve uid 0 to the player's own uid.
 */
using System;

namespace DB
{
	/// <summary>龙骑士表，按uid存；uid为0时为自己的。每行更新触发onDataUpdate(行)。</summary>
	public class DragonKnightDB : DataTable<DragonKnightData>
	{
		public new event Action<DragonKnightData> onDataUpdate;

		public DragonKnightDB() : base("uid", (data, row) => data.Decode(row))
		{
			base.onDataUpdate += key =>
			{
				if (onDataUpdate != null)
					onDataUpdate(Get(key));
			};
		}

		public DragonKnightData GetDragonKnightData(long uid)
		{
			return Get(uid == 0 ? PlayerData.inst.uid : uid);
		}
	}
}
