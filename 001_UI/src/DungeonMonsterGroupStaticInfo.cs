/// <summary>
/// A group of dungeon monsters (table "dungeon_monster_group"): the drop group its defeat rolls.
/// </summary>
public class DungeonMonsterGroupStaticInfo : BaseInfo
{
    [Config(Name = "drop_group_id")]
    public long dropGroupID;
}
