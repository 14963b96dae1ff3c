using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One ranking of the rank history: each player's place, name and score, one line each.
/// </summary>
public class PitExploreRankContainer : MonoBehaviour
{
    public UILabel rankListLabel;

    public void SetData(List<PitExplorePayload.PitRankDataWithTime> rankInfoList)
    {
        StringBuilder text = new StringBuilder();
        foreach (PitExplorePayload.PitRankDataWithTime rankInfo in rankInfoList)
        {
            if (text.Length > 0)
                text.Append('\n');
            text.Append(rankInfo.rank).Append(". ").Append(rankInfo.name).Append(' ').Append(rankInfo.score);
        }
        rankListLabel.text = text.ToString();
    }

    public void ClearData()
    {
        rankListLabel.text = string.Empty;
    }
}
