/*
 * One row of the kingdom rank reward table. The rank label shows a single rank or a range, and a
 * marker appears when the kingdom's rank from ShowData falls inside that range. One KMRewardItem
 * is cloned per reward column into the row's own grid.
 */
using UnityEngine;

public class KMKingdomRankRewardItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelRank;
    [SerializeField] private GameObject _rootCurrentRank;
    [SerializeField] private KMRewardItem _rewardItem;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private UIScrollView _scrollView;
    
    public void SetData(KDActivitySettlementRewardsInfo settlementRewardInfo)
    {
        _rewardItem.gameObject.SetActive(false);
        // A single-rank row reads "3", while a range reads "4-10".
        if (settlementRewardInfo.RankMin == settlementRewardInfo.RankMax)
        {
            _labelRank.text = settlementRewardInfo.RankMin.ToString();
        }
        else
        {
            _labelRank.text = $"{settlementRewardInfo.RankMin}-{settlementRewardInfo.RankMax}";
        }

        long myRank = KMQuestManager.Instance.ShowData.KingdomRank;
        _rootCurrentRank.SetActive(myRank >= settlementRewardInfo.RankMin && myRank <= settlementRewardInfo.RankMax);
        for (int i = 0; i < settlementRewardInfo.AllPlayerScoreRequired.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _rewardItem.gameObject);
            // The clone's scale is copied from the template explicitly.
            obj.transform.localScale = _rewardItem.transform.localScale;
            obj.SetActive(true);
            var kmRewardItem = obj.GetComponent<KMRewardItem>();
            // Each clone reads column i of the row's parallel reward lists.
            kmRewardItem.SetData(settlementRewardInfo, i);
        }
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

}
