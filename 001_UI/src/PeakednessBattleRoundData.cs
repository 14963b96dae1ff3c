/// <summary>
/// One round of the peak battle (the anniversary alliance war): its name and fight window.
/// </summary>
public class PeakednessBattleRoundData
{
    public string RoundName = string.Empty;
    public long StartTime;
    public long EndTime;
}
