using System.Collections;

/// <summary>
/// The player's place in the Merlin tower ("magicTower:getInfo" "user"): the tower floor they
/// stand on (magic_tower_main row "tower_id") and their mining job.
/// </summary>
public class UserMerlinTowerData
{
    public long towerId;
    public long mineJobId;

    public MagicTowerMainInfo CurrentTowerMainInfo
    {
        get { return towerId == 0 ? null : ConfigManager.inst.DB_MagicTowerMain.GetData(towerId); }
    }

    public void Decode(Hashtable ht)
    {
        towerId = Utils.TryParseLong(ht, "tower_id", 0);
        mineJobId = Utils.TryParseLong(ht, "mine_job_id", 0);
    }
}
