/// <summary>
/// One alliance member in the reward assignment list: who, their rank (title) and score, and why
/// they can't be given a reward (already given one, left the alliance, scored nothing).
/// </summary>
public class AllianceMemberItemData
{
    public long uid;
    public long title;
    public string name = string.Empty;
    public long score;
    public bool hasBeenDistributed;
    public bool hasLeftAlliace;
    public bool hasNotContributed;
}
