/*
 * Shows one reward of a rank row and lights it when it can be claimed. That requires both the
 * kingdom's rank inside the row's range and the player's score at or above that column's
 * threshold.
 */
using DB;
using UnityEngine;

public class KMRewardItem : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIconRenderer;
    [SerializeField] private GameObject _rootHighlight;
    [SerializeField] private GameObject _rootGreylight;

    public void SetData(KDActivitySettlementRewardsInfo settlementRewardInfo, int rewardIndex)
    {
        // The three lists are parallel, so rewardIndex must be valid in all of them.
        long requireScore = settlementRewardInfo.AllPlayerScoreRequired[rewardIndex];
        long rewardId = settlementRewardInfo.AllRewardItemId[rewardIndex];
        long rewardValue = settlementRewardInfo.AllRewardValue[rewardIndex];
        _itemIconRenderer.SetData(rewardId, string.Empty, false, (int)rewardValue);
        bool canClaim = false;
        long myRank = KMQuestManager.Instance.ShowData.KingdomRank;
        
        // For example, a range of 1 to 3, a kingdom rank of 2, a threshold of 1000 and a score of
        // 1200 light the item. A rank of 4 greys it whatever the score.
        if (myRank >= settlementRewardInfo.RankMin && myRank <= settlementRewardInfo.RankMax)
        {
            UserKingdomQuestData questData = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
            // The score comes from the quest record, not from ShowData.UserScore, and is 0 when
            // there is no record.
            long myScore = questData == null ? 0 : questData.UserKingdomScore;
            if (myScore >= requireScore)
            {
                canClaim = true;
            }
        }
        
        _rootHighlight.SetActive(canClaim);
        _rootGreylight.SetActive(!canClaim);
    }

}
