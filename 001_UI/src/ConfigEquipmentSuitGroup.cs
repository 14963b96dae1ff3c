/// <summary>
/// Holds the suit group rows and adds nothing to ConfigBase's lookups.
/// </summary>
public class ConfigEquipmentSuitGroup : ConfigBase<ConfigEquipmentSuitGroupInfo>
{
}
