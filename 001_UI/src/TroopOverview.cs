using UnityEngine;

/// <summary>
/// One side's troop totals in a battle report: kills (and the dragon's area kills), dead,
/// wounded and survived.
/// </summary>
public class TroopOverview : MonoBehaviour
{
    public class Data
    {
        public long kill;
        public long dragonAoeKill;
        public long dead;
        public long wounded;
        public long survived;
    }

    public UILabel killLabel;
    public UILabel dragonAoeKillLabel;
    public UILabel deadLabel;
    public UILabel woundedLabel;
    public UILabel survivedLabel;

    public void SeedData(Data data)
    {
        killLabel.text = Utils.FormatThousands(data.kill.ToString());
        dragonAoeKillLabel.text = Utils.FormatThousands(data.dragonAoeKill.ToString());
        deadLabel.text = Utils.FormatThousands(data.dead.ToString());
        woundedLabel.text = Utils.FormatThousands(data.wounded.ToString());
        survivedLabel.text = Utils.FormatThousands(data.survived.ToString());
    }
}
