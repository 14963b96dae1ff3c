/*
 * Switches between three ranking panels and forwards data to the one that applies. Each
 * data-setting overload first hides all panels through the parameterless SetData, then shows one
 * of them. Tab 0 shows the alliance member panel, while tabs 1 and 2 share the kingdom panel with
 * either the kingdom score or the alliance score. The overload taking a list of Rank shows the
 * kingdom rank panel.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class KMKingdomPersonRankMainView : MonoBehaviour
{
    public UIButtonBar tab;        // 分页Tab.
    public KMKingdomPersonRankAllianceUserView allianceUserView;            // 联盟成员数据Panel.
    public KMKingdomPersonRankKingdomUserAndAllianceView kingdomUserAndAllianceView;  // 王国数据Panel.
    public KingdomMobilizationKingdomRankView kingdomRankView;  // 王国排行榜.

    /// <summary>
    /// 设置数据.
    /// </summary>
    public void SetData()
    {
        NGUITools.SetActive(allianceUserView.gameObject, false);
        NGUITools.SetActive(kingdomUserAndAllianceView.gameObject, false);
        NGUITools.SetActive(kingdomRankView.gameObject, false);
    }

    /// <summary>
    /// 设置数据.
    /// </summary>
    /// <param name="curTabIndex">当前分页.</param>
    /// <param name="rankDataList">个人或联盟排行.</param>
    /// <param name="questData">个人任务信息.</param>
    public void SetData(int curTabIndex, List<PersonRankData> rankDataList, UserKingdomQuestData questData)
    {
        // The panels are hidden before the null check, so missing quest data leaves all three
        // hidden.
        SetData();
        if (null == questData)
        {
            return;
        }
        // A tab index outside 0 to 2 leaves every panel hidden; kingdom ranks arrive through the
        // other overload instead.
        switch (curTabIndex)
        {
            case 0: // 联盟成员.
                NGUITools.SetActive(allianceUserView.gameObject, true);
                allianceUserView.SetData(rankDataList, questData.UserAllianceScore, questData.CommitTimes, questData.AcceptTimes);
                break;
            case 1: // 王国玩家.
                NGUITools.SetActive(kingdomUserAndAllianceView.gameObject, true);
                kingdomUserAndAllianceView.SetData(rankDataList, questData.UserKingdomScore);
                // The player list is the only one that shows the player's commit and accept
                // counts.
                kingdomUserAndAllianceView.SetQuestDonation(questData.CommitTimes, questData.AcceptTimes);
                break;
            case 2: // 联盟.
                NGUITools.SetActive(kingdomUserAndAllianceView.gameObject, true);
                kingdomUserAndAllianceView.SetData(rankDataList, questData.AllianceScore);
                // Passing -1 hides the quest donation line, which has no meaning for the alliance
                // ranking.
                kingdomUserAndAllianceView.SetQuestDonation(-1L, -1L);
                break;
        }
    }

    /// <summary>
    /// 设置数据.
    /// </summary>
    /// <param name="ranks">王国排行列表.</param>
    /// <param name="selfKingdomRank">自己王国排名.</param>
    /// <param name="selfKingdomScore">自己王国分数.</param>
    public void SetData(List<Rank> ranks, long selfKingdomRank, long selfKingdomScore)
    {
        SetData();
        NGUITools.SetActive(kingdomRankView.gameObject, true);
        kingdomRankView.SetData(ranks, selfKingdomRank, selfKingdomScore);
    }

    /// <summary>
    /// Dispose this instance.
    /// </summary>
    public void Dispose()
    {
        // Only the kingdom rank panel is disposed; the other two panels have no release call here.
        kingdomRankView.Dispose();
    }
}
