namespace DB
{
	/// <summary>
	/// 王国复兴宝箱（data里的"kingdom_revolution_chest"），按uid存。
	/// </summary>
	public class KingdomRevolutionChestDB : DataTable<KingdomRevolutionChestData>
	{
		public KingdomRevolutionChestDB() : base("uid", (data, row) => data.Decode(row))
		{
		}

		/// <summary>The player's row; an empty one before the server sent it.</summary>
		public KingdomRevolutionChestData GetMyData()
		{
			return Get(PlayerData.inst.uid) ?? new KingdomRevolutionChestData();
		}
	}
}
