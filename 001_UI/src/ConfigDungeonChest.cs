/// <summary>
/// The dungeon's chests (table "dungeon_chest"), by level.
/// </summary>
public class ConfigDungeonChest : ConfigBase<DungeonChestStaticInfo>
{
    public DungeonChestStaticInfo GetDataByLevel(int level)
    {
        foreach (DungeonChestStaticInfo info in InfoList)
        {
            if (info.level == level)
                return info;
        }
        return null;
    }
}
