using UnityEngine;

/// <summary>
/// One troop line of the troop detail: the troop's name and its counts.
/// </summary>
public class SoldierInfo : MonoBehaviour
{
    /// <summary>
    /// One troop of a player in a battle report: its unit id (unit_statistics), type and counts.
    /// </summary>
    public class Data
    {
        public string id;
        public string type;
        public long count;
        public long kill;
        public long dead;
        public long wounded;
        public long survived;
    }

    public UILabel nameLabel;
    public UILabel countLabel;
    public UILabel killLabel;
    public UILabel deadLabel;
    public UILabel woundedLabel;
    public UILabel survivedLabel;

    public void SeedData(Data data)
    {
        Unit_StatisticsInfo unit = ConfigManager.inst.DB_Unit_Statistics.GetData(data.id);
        nameLabel.text = unit != null ? Utils.XLAT(unit.Troop_Name_LOC_ID) : data.id;
        countLabel.text = Utils.FormatThousands(data.count.ToString());
        killLabel.text = Utils.FormatThousands(data.kill.ToString());
        deadLabel.text = Utils.FormatThousands(data.dead.ToString());
        woundedLabel.text = Utils.FormatThousands(data.wounded.ToString());
        survivedLabel.text = Utils.FormatThousands(data.survived.ToString());
    }
}
