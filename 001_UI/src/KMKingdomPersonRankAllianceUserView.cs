/*
 * Fills the alliance member score ranking from a list that is already in rank order. Each entry
 * gets a pooled row item numbered from one, and the player's own position is found by matching the
 * player uid. Three footer labels then show that rank, the personal score and the commit/accept
 * counts. An empty list hides the scroll view and shows the no-rank marker instead.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// 联盟成员分数排行.
/// </summary>
public class KMKingdomPersonRankAllianceUserView : MonoBehaviour
{
    public GameObject noRankObj;               // 无排行数据标记.
    public UIGrid grid;                         // 排行列表.
    public PrefabPool prefabPool;               // 排行预制件池.
    public UIScrollView scrollView;             // 排行滚动.
    public UILabel selfRankLabel;               // 自己排行Label.
    public UILabel selfScoreLabel;              // 自己分数Label.
    public UILabel selfNumberLabel;             // 自己每日任务数Label.
    /// <summary>
    /// Filled by GetSpawnCount on each SetData and then indexed from 0 to rankCount-1, so it must
    /// hold at least rankCount items.
    /// </summary>
    private List<KMKingdomPersonRankItem> _rankItemList;

    /// <summary>
    /// 设置数据.
    /// </summary>
    /// <param name="rankDataList">Rank data list.</param>
    /// <param name="score">个人总积分.</param>
    /// <param name="commit">提交次数.</param>
    /// <param name="accept">受领次数.</param>
    public void SetData(List<PersonRankData> rankDataList, long score, long commit, long accept)
    {
        int rankCount = rankDataList.Count;
        NGUITools.SetActive(scrollView.gameObject, rankCount > 0);
        NGUITools.SetActive(noRankObj, rankCount <= 0);
        // Stays -1 when the player's uid matches no row, and that selects the no-rank text below.
        int selfRank = -1;
        if (rankCount > 0)
        {
            prefabPool.GetSpawnCount(rankCount, ref _rankItemList, true);
            for (int i = 0; i < rankCount; i++)
            {
                // The rank is the list index plus one, so the list must arrive sorted; for
                // example, index 0 becomes rank 1 and index 9 becomes rank 10.
                _rankItemList[i].SetData(i + 1, rankDataList[i]);
                // 找自己的排名.
                if (PlayerData.inst.uid == rankDataList[i].id)
                {
                    selfRank = i + 1;
                }
            }
            grid.Reposition();
            scrollView.ResetPosition();
        }
        selfRankLabel.text = selfRank == -1 ? Utils.XLAT("event_alliance_tourney_kingdom_no_rank") : Utils.XLAT("event_alliance_tourney_my_rank", 0, selfRank);
        selfScoreLabel.text = Utils.XLAT("event_alliance_tourney_1_score", 0, score);
        selfNumberLabel.text = Utils.XLAT("event_alliance_tourney_1_quest_donation", 0, commit, 1, accept);
    }
}
