/// <summary>
/// A step of the dragon soul task (table "dungeon_chapter_step"): its number and when it runs.
/// </summary>
public class DungeonChapterStepInfo : BaseInfo
{
    [Config(Name = "step")]
    public long Step;
    [Config(Name = "start_time")]
    public long StartTime;
    [Config(Name = "end_time")]
    public long EndTime;
}
