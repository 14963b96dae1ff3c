/*
 * Fills the kingdom ranking panel that is shared by the kingdom player list and the kingdom
 * alliance list, from rows already in rank order. The player's own position is found by matching
 * the uid on player rows or the alliance id on alliance rows. The footer then shows that rank and
 * a score passed in by the caller. SetQuestDonation is called separately to show or hide the
 * commit/accept line, because that line applies only to the player list.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// 王国玩家分数排行..
/// </summary>
public class KMKingdomPersonRankKingdomUserAndAllianceView : MonoBehaviour
{
    public GameObject noRankObj;               // 无排行数据标记.
    public UIGrid grid;                         // 排行列表.
    public PrefabPool prefabPool;               // 排行预制件池.
    public UIScrollView scrollView;             // 排行滚动.
    public UILabel selfRankLabel;               // 自己排行Label.
    public UILabel selfScoreLabel;              // 自己分数Label.
    public UILabel selfNumberLabel;             // 自己每日任务次数Label.
    private List<KMKingdomPersonRankItem> _rankItemList;

    /// <summary>
    /// 设置数据.
    /// </summary>
    /// <param name="rankDataList">Rank data list.</param>
    /// <param name="score">个人总积分.</param>
    public void SetData(List<PersonRankData> rankDataList, long score)
    {
        int rankCount = rankDataList.Count;
        NGUITools.SetActive(scrollView.gameObject, rankCount > 0);
        NGUITools.SetActive(noRankObj, rankCount <= 0);
        // Stays -1 when no row matches, and that selects the no-rank text.
        int selfRank = -1;
        if (rankCount > 0)
        {
            prefabPool.GetSpawnCount(rankCount, ref _rankItemList, true);
            for (int i = 0; i < rankCount; i++)
            {
                PersonRankData p = rankDataList[i];
                _rankItemList[i].SetData(i + 1, p);
                // 找自己的排名.
                if (p.type == PersonRankData.Type.KingdomUserRank && PlayerData.inst.uid == p.id)
                {
                    selfRank = i + 1;
                }
                // 联盟.
                if (p.type == PersonRankData.Type.KingdomAllianceRank && PlayerData.inst.allianceId == p.id)
                {
                    selfRank = i + 1;
                }
            }
            grid.Reposition();
            scrollView.ResetPosition();
        }
        selfRankLabel.text = selfRank == -1 ? Utils.XLAT("event_alliance_tourney_kingdom_no_rank") : Utils.XLAT("event_alliance_tourney_my_rank", 0, selfRank);
        selfScoreLabel.text = Utils.XLAT("event_alliance_tourney_1_score", 0, score);
    }

    /// <summary>
    /// 设置任务受领数据.
    /// </summary>
    /// <param name="commit">Commit.</param>
    /// <param name="accept">Accept.</param>
    public void SetQuestDonation(long commit, long accept)
    {
        // A commit of -1 tells this method to hide the line; the text is still written but is not
        // visible.
        NGUITools.SetActive(selfNumberLabel.gameObject, -1L != commit);
        selfNumberLabel.text = Utils.XLAT("event_alliance_tourney_1_quest_donation", 0, commit, 1, accept);
    }
}
