/// <summary>
/// The daily activities' factors of a stronghold level (table "daily_activies"): among them the
/// most power the kingdom buff "training cost" takes a day.
/// </summary>
public class DailyRewardFactor : BaseInfo
{
    [Config(Name = "stronghold_level")]
    public int strongholdLevel;
    [Config(Name = "kingdom_buff_training_power_max")]
    public long kingdomBuffTrainingPowerMax;
}
