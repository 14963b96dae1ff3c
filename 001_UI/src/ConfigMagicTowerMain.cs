/// <summary>
/// Holds the magic tower rows; only ConfigBase's lookups apply here.
/// </summary>
public class ConfigMagicTowerMain : ConfigBase<MagicTowerMainInfo>
{
}
