/// <summary>
/// The daily activities' factors by stronghold level (table "daily_activies").
/// </summary>
public class ConfigDailyActivies : ConfigBase<DailyRewardFactor>
{
    /// <summary>The row of the stronghold level; null when the table has none.</summary>
    public DailyRewardFactor GetDailyRewardFactorWithLevel(int level)
    {
        return m_infoList.Find(x => x.strongholdLevel == level);
    }
}
