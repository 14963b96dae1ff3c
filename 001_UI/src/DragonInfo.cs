/// <summary>
/// One level of the dragon (table "dragon"): how many skill bar slots it opens.
/// </summary>
public class DragonInfo : BaseInfo
{
    [Config(Name = "level")]
    public long level;
    [Config(Name = "skill_slot")]
    public int skill_slot;
}
