using DB;

/// <summary>The player's part in the alliance's research: whether a research still takes donations.</summary>
public class AllianceTechManager
{
    public bool canDonate
    {
        get
        {
            if (PlayerData.inst.allianceData == null)
                return false;
            foreach (AllianceTechData tech in DBManager.inst.DB_AllianceTech.datas.Values)
            {
                if (tech.donation < tech.donationRequired)
                    return true;
            }
            return false;
        }
    }
}
