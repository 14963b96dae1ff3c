/// <summary>
/// The world boss table (world_boss), by internalId or by id; null for an unknown boss.
/// </summary>
public class ConfigWorldBoss : ConfigBase<WorldBossStaticInfo>
{
}
