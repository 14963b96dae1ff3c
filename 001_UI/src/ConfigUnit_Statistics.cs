/// <summary>
/// The troop table (unit_statistics), by internalId or by id; null for an unknown troop.
/// </summary>
public class ConfigUnit_Statistics : ConfigBase<Unit_StatisticsInfo>
{
}
