/*
 * Fills one row of the golden box score ranking and defines the row data it reads. The component
 * shows score, a name with alliance tag that is masked when the player is anonymous, and the
 * rank's rewards, taken from the server or global reward table by IsSelfKingdom.
 * GoldBoxScoreRankData extends the base rank data with score and anonymous flags decoded from a
 * server hashtable.
 */
using System.Collections.Generic;
using UnityEngine;
using NetHashtable = System.Collections.Hashtable;
public class GoldBoxScoreRankComponent : PlayerRankListComponent
{
    [Header("Derived Properties...")]
    public UILabel LabelScore;
    public UIComponentList RewardList;

    public override void SetData(int index, PlayerRankListData data)
    {
        base.SetData(index, data);
        var rankData = data as GoldBoxScoreRankData;
        LabelScore.text = rankData.Score.ToString();
        string fullName = null;
        if (!string.IsNullOrEmpty(rankData.Acronym))
        {
            // The tag is bracketed before the name, for example acronym "ABC" and name "Lee" give
            // "[ABC]Lee".
            fullName = "[" + rankData.Acronym + "]" + rankData.Name;
        }
        else
        {
            fullName = rankData.Name;
        }

        LabelName.text = rankData.Anonymous ? "***" : fullName;
        Reward reward = null;
        // Own-kingdom rows look up the server rank reward table, other rows the global one, both
        // by the row's rank.
        if (rankData.IsSelfKingdom)
            reward = ConfigManager.inst.DB_GoldenBoxServerRankReward.GetRewardByRank(rankData.Rank);
        else
            reward = ConfigManager.inst.DB_GoldenBoxGlobalRankReward.GetRewardByRank(rankData.Rank);
        if (reward != null)
        {
            List<Reward.RewardsValuePair> pairList = reward.GetRewards();
            // The callback fills each reward icon from pairList by position; with no reward for
            // this rank the list is cleared instead.
            RewardList.Initialize((idx, go) =>
            {
                var icon = go.GetComponent<SimpleItemIcon>();
                var pair = pairList[idx];
                icon.SetData(pair.internalID, pair.value);
            });
            RewardList.SetData(pairList.Count, false);
        }
        else
        {
            RewardList.Clear(false);
        }
    }
}

public class GoldBoxScoreRankData : PlayerRankListData
{
    public long Score;
    public bool Anonymous;
    public bool IsSelfKingdom;

    public override void Decode(int rank, NetHashtable ht)
    {
        base.Decode(rank, ht);
        // Score is reset before decoding, so a missing "score" key yields 0.
        Score = 0;
        DB.DatabaseTools.UpdateData(ht, "score", ref Score);
        long temp = 0;
        // "anonymous" is read as a number and any value above 0 means anonymous.
        DB.DatabaseTools.UpdateData(ht, "anonymous", ref temp);
        Anonymous = temp > 0;
    }
}
