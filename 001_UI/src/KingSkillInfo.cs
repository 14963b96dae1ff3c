/// <summary>
/// A king's skill (table "king_skill"): its type and the kingdom buff it casts.
/// </summary>
public class KingSkillInfo : BaseInfo
{
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "kingdom_buff_id")]
    public int KingdomBuffId;
}
