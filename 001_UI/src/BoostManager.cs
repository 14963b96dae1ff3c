using DB;

/// <summary>
/// The player's city boosts: its peace shield.
/// </summary>
public class BoostManager
{
    private static BoostManager _instance;

    public static BoostManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BoostManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The city's peace shield job is still running.
    /// </summary>
    public bool HadPeaceShield()
    {
        CityData city = PlayerData.inst.playerCityData;
        if (city == null || city.peaceShieldJobId == 0)
        {
            return false;
        }
        JobHandle job = JobManager.Instance.GetJob(city.peaceShieldJobId);
        return job != null && job.LeftTime() > 0;
    }
}
