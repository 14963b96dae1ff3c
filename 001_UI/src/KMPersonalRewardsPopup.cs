/*
 * Popup with the personal reward table. UpdateUI shows the player's own score and rebuilds one
 * KMKingdomRankRewardItem per settlement reward row. It then rebuilds the header cells from the
 * score thresholds of the first row. Both rebuilds destroy the objects tracked from the previous
 * build before cloning from the hidden templates.
 */
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class KMPersonalRewardsPopup : Popup
{
    [SerializeField] private UIScrollView _scrollViewRankReward;
    [SerializeField] private UIGrid _gridRankReward;
    [SerializeField] private KMKingdomRankRewardItem _kingdomRankRewardItem;

    [SerializeField] private UIScrollView _scrollViewScoreRequirement;
    [SerializeField] private UIGrid _gridScoreRequirement;
    [SerializeField] private KMRewardRequireScoreItem _rewardRequireScoreItem;

    [SerializeField] private UILabel _labelScore;

    private List<KMKingdomRankRewardItem> _allKingdomRankRewardItem = new List<KMKingdomRankRewardItem>();
    private List<GameObject> _allRequireScoreItemObj = new List<GameObject>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Both templates are hidden so that only their clones appear in the grids.
        _kingdomRankRewardItem.gameObject.SetActive(false);
        _rewardRequireScoreItem.gameObject.SetActive(false);
        
        UpdateUI();
    }
    
    private void UpdateUI()
    {
        UserKingdomQuestData questData = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
        // With no quest record, the score shows as 0.
        long myScore = questData == null ? 0 : questData.UserKingdomScore;
        
        // The "0" key fills the first placeholder of the localized string.
        var param = new Dictionary<string, string> { {"0", myScore.ToString()} };
        _labelScore.text = ScriptLocalization.GetWithPara("event_my_points_variable", param);
        
        // Only the tracked rank rows are destroyed; each created row is added to the tracking
        // list.
        foreach (KMKingdomRankRewardItem item in _allKingdomRankRewardItem)
        {
            if (item)
            {
                Destroy(item.gameObject);
            }
        }
        _allKingdomRankRewardItem.Clear();
        
        //排名奖励设置
        List<KDActivitySettlementRewardsInfo> settlementRewardInfos =
            ConfigManager.inst.DB_KDActivitySettlementRewards.InfoList;
        for (int i = 0; i < settlementRewardInfos.Count; i++)
        {
            KDActivitySettlementRewardsInfo settlementRewardInfo = settlementRewardInfos[i];
            GameObject obj = NGUITools.AddChild(_gridRankReward.gameObject, _kingdomRankRewardItem.gameObject);
            // Scale is copied from the template onto each clone.
            obj.transform.localScale = _kingdomRankRewardItem.transform.localScale;
            obj.SetActive(true);
            var rankItem = obj.GetComponent<KMKingdomRankRewardItem>();
            rankItem.SetData(settlementRewardInfo);
            _allKingdomRankRewardItem.Add(rankItem);
        }
        _gridRankReward.Reposition();
        _scrollViewRankReward.ResetPosition();
        
        //分数要求
        KDActivitySettlementRewardsInfo settlementRewardInfo0 = settlementRewardInfos[0];
        foreach (GameObject oldObj in _allRequireScoreItemObj)
        {
            if (oldObj)
            {
                Destroy(oldObj);
            }
        }
        _allRequireScoreItemObj.Clear();
        for (int i = 0; i < settlementRewardInfo0.AllPlayerScoreRequired.Count; i++)
        {
            // Header cells are tracked so they are removed before they are added again.
            GameObject obj = NGUITools.AddChild(_gridScoreRequirement.gameObject, _rewardRequireScoreItem.gameObject);
            _allRequireScoreItemObj.Add(obj);
            obj.SetActive(true);
            var requireScoreItem = obj.GetComponent<KMRewardRequireScoreItem>();
            // Cell i shows threshold i, which lines up with column i of the KMRewardItem clones
            // built in each row.
            requireScoreItem.SetData(settlementRewardInfo0.AllPlayerScoreRequired[i]);
        }
        _gridScoreRequirement.Reposition();
        _scrollViewScoreRequirement.ResetPosition();
    }
    
    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
    
}
