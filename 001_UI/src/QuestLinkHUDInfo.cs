/// <summary>
/// One row of the quest link table (quest_link_hud): a "go to" link, its Param a link command
/// for LinkerHub.Distribute ({"classname": ..., "content": ...}).
/// </summary>
public class QuestLinkHUDInfo : BaseInfo
{
    [Config(Name = "param")]
    public string Param;
}
