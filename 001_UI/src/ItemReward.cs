/// <summary>
/// One item of a mail's reward: the item id and how many.
/// </summary>
public class ItemReward
{
    public long internalID;
    public int amount;
}
