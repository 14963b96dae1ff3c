using System.Collections.Generic;

/// <summary>
/// One rank band of a contest's reward rules: the ranks it covers, the alliance fund and honor it
/// gives, and its alliance, individual and decoration reward items with their counts.
/// </summary>
public class AllianceRewardGroupData
{
    public int rankMin;
    public int rankMax;
    public int fund;
    public int honor;
    public bool isAlliance1v1;
    public Dictionary<ItemStaticInfo, int> allianceRewards = new Dictionary<ItemStaticInfo, int>();
    public Dictionary<ItemStaticInfo, int> individualRewards = new Dictionary<ItemStaticInfo, int>();
    public Dictionary<ItemStaticInfo, int> decorationRewards = new Dictionary<ItemStaticInfo, int>();
}
