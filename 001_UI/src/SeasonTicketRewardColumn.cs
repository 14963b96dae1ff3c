/*
 * Draws one row of the season ticket track: a level label plus one SeasonTicketRewardItem per
 * reward group, each given its reward's claimed, reached and unlocked state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeasonTicketRewardColumn : MonoBehaviour
{
    public UILabel levelLabel;
    public List<SeasonTicketRewardItem> rewardItemList;

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="level">玩家当前等级</param>
    /// <param name="mainInfoList">奖励配置</param>
    /// <param name="userSeasonTicketData"></param>
    /// <param name="onClickRewardItem">点击高级奖励时的回调</param>
    public void SetData(long level, List<HonorPassMainInfo> mainInfoList, DB.UserSeasonTicketData userSeasonTicketData, Action<HonorPassMainInfo> onClickRewardItem)
    {
        // A null user record marks the standalone special-reward column, which uses the
        // claim-style label text.
        string level_key = (null != userSeasonTicketData) ? "event_season_pass_challenge_level" : "event_season_pass_challenge_level_claim";
        levelLabel.text = Utils.XLAT(level_key, 0, level);

        // A row counts as reached when the player's ticket level is at least this row's level.
        // Without a user record, nothing counts as reached, claimed or unlocked.
        bool isReached = (null != userSeasonTicketData) ? userSeasonTicketData.level >= level : false;
        int c = rewardItemList.Count;
        for (int i = 0; i < c; i++)
        {
            // Expects mainInfoList to hold at least as many entries as rewardItemList. A null
            // entry leaves that item untouched.
            HonorPassMainInfo mainInfo = mainInfoList[i];
            if (null != mainInfo)
            {
                bool haveReward = (null != userSeasonTicketData) ? userSeasonTicketData.HaveReward(mainInfo.groupInternalId, mainInfo.internalId) : false;
                bool isUnlock = (null != userSeasonTicketData) ? userSeasonTicketData.IsUnLock(mainInfo.groupInternalId) : false;
                rewardItemList[i].SetData(mainInfo, haveReward, isReached, isUnlock, onClickRewardItem);
            }
        }
    }
}
