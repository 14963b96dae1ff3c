/// <summary>
/// The contents of the dungeon's stages (table "dungeon_level"), by chapter and stage.
/// </summary>
public class ConfigDungeonLevel : ConfigBase<DungeonLevelInfo>
{
    public DungeonLevelInfo GetData(int chapter, int stage)
    {
        foreach (DungeonLevelInfo info in InfoList)
        {
            if (info.chapter == chapter && info.stage == stage)
                return info;
        }
        return null;
    }
}
