namespace DB
{
	/// <summary>龙骑士表，按uid存；uid为0时为自己的。</summary>
	public class DragonKnightDB : DataTable<DragonKnightData>
	{
		public DragonKnightDB() : base("uid", (data, row) => data.Decode(row))
		{
		}

		public DragonKnightData GetDragonKnightData(long uid)
		{
			return Get(uid == 0 ? PlayerData.inst.uid : uid);
		}
	}
}
