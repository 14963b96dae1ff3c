/// <summary>A research at a level, as the research job names it ("research_id", "level").</summary>
public class TechLevel
{
    public string ResearchId;
    public int Level;
    public long JobId;

    public string Name
    {
        get { return Utils.XLAT(ResearchId); }
    }
}
