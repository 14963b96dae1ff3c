/// <summary>The resource tiles (tile_statistics), by id.</summary>
public class ConfigTile_Statistics : ConfigBase<Tile_StatisticsInfo>
{
}
