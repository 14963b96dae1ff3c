/// <summary>
/// Hero equipment table, one row a piece of equipment.
/// </summary>
public class ConfigHero_Equipment : ConfigBase<Hero_EquipmentData>
{
}
