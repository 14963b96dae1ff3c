/// <summary>
/// The steps of the dragon soul task (table "dungeon_chapter_step"), by step number.
/// </summary>
public class ConfigDungeonChapterStep : ConfigBase<DungeonChapterStepInfo>
{
    public DungeonChapterStepInfo GetByStep(long step)
    {
        foreach (DungeonChapterStepInfo info in InfoList)
        {
            if (info.Step == step)
                return info;
        }
        return null;
    }
}
