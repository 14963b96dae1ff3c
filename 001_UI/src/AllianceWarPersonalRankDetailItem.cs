using UnityEngine;

/// <summary>
/// A row of the personal score ranking: rank, name and score.
/// </summary>
public class AllianceWarPersonalRankDetailItem : MonoBehaviour
{
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel scoreLabel;

    public void SetData(AllianceWarPersonalRankManager.RankData rankData)
    {
        rankLabel.text = rankData.rank.ToString();
        nameLabel.text = rankData.name;
        scoreLabel.text = rankData.score.ToString();
    }
}
