/*
 * Shows the kingdom ranking. Footer labels carry the player's kingdom rank and score, and below
 * them appears either the no-rank marker or the rank component fed with the list and the player's
 * own rank.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 王国。
/// </summary>
public class KingdomMobilizationKingdomRankView : MonoBehaviour
{
    public GameObject noRankObj;                // 无排行数据标记.
    public UILabel LbSelfRank;
    public UILabel LbSelfScore;
    public GameObject tmpObj;                   // 用于固定布局.
    public KmRankComponent KingdomRankComponent;

    public void SetData(List<Rank> Ranks,long selfKingdomRank, long selfKingdomScore)
    {
        // -1 means the player's kingdom is not in the list, and it selects the no-rank text
        // instead of the numbered rank.
        LbSelfRank.text = (selfKingdomRank == -1L) ? I2.Loc.ScriptLocalization.Get("event_alliance_tourney_kingdom_no_rank", true) : I2.Loc.ScriptLocalization.GetWithMultyContents("event_alliance_tourney_kingdom_rank", true, new string[1]
           {
               selfKingdomRank.ToString()
           });

        LbSelfScore.text = I2.Loc.ScriptLocalization.GetWithMultyContents("event_alliance_tourney_kingdom_score", true, new string[1]
            {
                 selfKingdomScore.ToString()
            });

        // The layout placeholder is hidden whenever data is set, whether or not the list is empty.
        NGUITools.SetActive(tmpObj, false);
        int rankCount = Ranks.Count;
        NGUITools.SetActive(noRankObj, rankCount <= 0);
        NGUITools.SetActive(KingdomRankComponent.gameObject, rankCount > 0);
        if (rankCount > 0)
        {
            // The player's own rank goes into the component data together with the list.
            KmRankComponentData m_uiData = new KmRankComponentData(Ranks, selfKingdomRank);
            KingdomRankComponent.FeedData(m_uiData);
        }
    }
    public void Dispose()
    {
        KingdomRankComponent.Dispose();
    }
}
