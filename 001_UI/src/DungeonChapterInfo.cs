/// <summary>
/// A dragon knight dungeon chapter (config row): its number and the benefits that completing it
/// gives.
/// </summary>
public class DungeonChapterInfo : BaseInfo
{
    [Config(Name = "chapter")]
    public int chapter;

    [Config(Name = "Benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits Benefits;
}
