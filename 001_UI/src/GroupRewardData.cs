using System.Collections.Generic;

/// <summary>
/// One alliance score tier of the demon invasion as the reward list shows it.
/// </summary>
public class GroupRewardData
{
    public bool IsFinish;
    public string Title;
    public List<IconData> Rewards;
    public string TargetScore;
}
