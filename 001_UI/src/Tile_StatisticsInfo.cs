/// <summary>One row of tile_statistics: a resource tile kind and level ("farm_kingdom_3") and its gathering rate (per second).</summary>
public class Tile_StatisticsInfo : BaseInfo
{
	[Config(Name = "gathering_rate")]
	public float Gathering_Rate;
}
