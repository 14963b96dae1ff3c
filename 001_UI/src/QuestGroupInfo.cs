/// <summary>
/// A quest group (table "quest_group"): the rank the player reaches by finishing it.
/// </summary>
public class QuestGroupInfo : BaseInfo
{
    [Config(Name = "rank")]
    public int Rank;
}
