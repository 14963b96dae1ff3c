/// <summary>
/// One item of the alliance's contest rewards: which item (and its place in the reward list),
/// who it is given to (0: nobody yet), and whether that member has left the alliance.
/// </summary>
public class AllianceRewardItemData
{
    public long uid;
    public int count;
    public ItemStaticInfo itemInfo;
    public int index;
    public int itemId;
    public bool leftAlliance;
}
