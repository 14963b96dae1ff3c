/// <summary>
/// A dungeon chest (table "dungeon_chest"): its level and the drop group it rolls.
/// </summary>
public class DungeonChestStaticInfo : BaseInfo
{
    [Config(Name = "level")]
    public int level;
    [Config(Name = "drop_group_id")]
    public long dropGroupID;
}
