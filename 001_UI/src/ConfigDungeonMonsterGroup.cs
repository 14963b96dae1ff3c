/// <summary>
/// The dungeon's monster groups (table "dungeon_monster_group"), by internalId.
/// </summary>
public class ConfigDungeonMonsterGroup : ConfigBase<DungeonMonsterGroupStaticInfo>
{
}
