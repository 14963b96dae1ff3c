/// <summary>
/// A quest (table "quest"): the quest group it belongs to.
/// </summary>
public class QuestInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public long groupId;
}
