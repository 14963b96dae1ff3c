/*
 * Builds the Alliance 1v1 reward-rules popup. OnOpen takes the reward tiers from the Parameter,
 * and UpdateUI sets the title (prefixed with the round name when there is one) and a tip with the
 * score range. UpdateView then clones one group row per tier under the table, turns each tier's
 * alliance, individual and decoration reward pairs into item-to-count dictionaries, and feeds them
 * to the row's renderer. Each row is also recorded in grouplist, and OnClose destroys those rows
 * so a later open starts from an empty table.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class AllianceVersusRewardInstructionPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        /// <summary>
        /// Optional. When it is null, the title has no round prefix.
        /// </summary>
        public RoundData _RoundData = null;
        public List<Alliance1v1RewardsInfo> AllRewardData = new List<Alliance1v1RewardsInfo>();
    }

    public UILabel popupTitle;
    public UILabel tip;
    public UITable table;
    public UIScrollView scrollView;
    public GameObject groupTemplate;

    private const string TITLE = "alliance_warfare_reward_rules_title";
    private const string TIP_DIS = "alliance_fight_rewards_description";
    /// <summary>
    /// Holds every row created by UpdateView, so ClearData can tear them down on close.
    /// </summary>
    private List<AllianceRewardGroupRender> grouplist = new List<AllianceRewardGroupRender>();
    private List<Alliance1v1RewardsInfo> dataList;
    private Parameter _parameter;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        _parameter = orgParam as Parameter;
        dataList = _parameter.AllRewardData;
        // A null list returns early: no title is set and no rows are built.
        if (dataList == null)
            return;
        UpdateUI();
    }

    private void UpdateUI()
    {
        string strRoundNo = string.Empty;
        if (_parameter._RoundData != null)
        {
            // For example, a RoundName of "2" gives a title of "(2)" followed by the translated
            // title text.
            strRoundNo = string.Format("({0})", _parameter._RoundData.RoundName);
        }
        popupTitle.text = strRoundNo + Utils.XLAT(TITLE);

        long scoreMin = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_individual_reward_score_req_min", 0);
        // The upper score comes from the first tier's score_req, so AllRewardData must hold at
        // least one entry here. The lower score comes from game config and defaults to 0.
        long scoreMax = _parameter.AllRewardData[0].score_req;
        // Fills placeholder "0" with scoreMax and placeholder "1" with scoreMin.
        tip.text = Utils.XLAT(TIP_DIS, "0", scoreMax, "1", scoreMin);

        UpdateView();
        // The scroll position is reset after the rows are built, so it is measured against the new
        // content.
        scrollView.ResetPosition();
    }

    private void UpdateView()
    {
        for (int i = 0; i < dataList.Count; ++i)
        {
            GameObject go = GameObject.Instantiate(groupTemplate);
            // Each clone is parented to the table and given zero local position and unit scale;
            // table.Reposition then lays the rows out.
            go.transform.parent = table.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            AllianceRewardGroupRender render = go.GetComponent<AllianceRewardGroupRender>();
            var data = new AllianceRewardGroupData();
            data.rankMin = dataList[i].rank_min;
            data.rankMax = dataList[i].rank_max;
            data.fund = dataList[i].fund;
            data.honor = dataList[i].honor;
            data.isAlliance1v1 = true;
            Dictionary<ItemStaticInfo, int> allianceRewards = new Dictionary<ItemStaticInfo, int>();
            Dictionary<ItemStaticInfo, int> individualRewards = new Dictionary<ItemStaticInfo, int>();
            Dictionary<ItemStaticInfo, int> decorationRewards = new Dictionary<ItemStaticInfo, int>();

            var tempRewards = dataList[i].allianceRewards.GetRewards();
            for (int j = 0; j < tempRewards.Count; ++j)
            {
                var tempPair = tempRewards[j];
                // A pair is skipped if its id or count is not positive, or if DB_Items has no item
                // for that id.
                if (tempPair.internalID > 0 && tempPair.value > 0)
                {
                    ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(tempPair.internalID);
                    int num = tempPair.value;

                    if (null != itemInfo)
                    {
                        allianceRewards.Add(itemInfo, num);
                    }
                }
            }
            data.allianceRewards = allianceRewards;

            List<Reward.RewardsValuePair> tempIndividualRewards = dataList[i].individualRewards.GetRewards();
            for(int j = 0; j < tempIndividualRewards.Count; ++j)
            {
                var tempPair = tempIndividualRewards[j];
                if (tempPair.internalID > 0 && tempPair.value > 0)
                {
                    ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(tempPair.internalID);
                    int num = tempPair.value;

                    if (null != itemInfo)
                    {
                        individualRewards.Add(itemInfo, num);
                    }
                }
            }
            data.individualRewards = individualRewards;

            // Decoration rewards are optional. When a tier has none, data.decorationRewards is
            // left unassigned instead of being set to an empty dictionary.
            if (dataList[i].decorationRewards != null) 
            {
                List<Reward.RewardsValuePair> tempDecorationRewards = dataList[i].decorationRewards.GetRewards();
                for(int j = 0; j < tempDecorationRewards.Count; ++j)
                {
                    var tempPair = tempDecorationRewards[j];
                    if (tempPair.internalID > 0 && tempPair.value > 0)
                    {
                        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(tempPair.internalID);
                        int num = tempPair.value;

                        if (null != itemInfo)
                        {
                            decorationRewards.Add(itemInfo, num);
                        }
                    }
                }
                data.decorationRewards = decorationRewards;
            }

            render.FeedData(data);
            grouplist.Add(render);
        }

        // The table is repositioned once, after all rows exist.
        table.Reposition();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        ClearData();
    }

    private void ClearData()
    {
        for (int i = 0; i < grouplist.Count; ++i)
        {
            // Unity's Destroy takes effect only at the end of the frame, so each row is unparented
            // and deactivated first to take it out of the table at once.
            grouplist[i].gameObject.transform.parent = null;
            grouplist[i].ClearData();
            grouplist[i].gameObject.SetActive(false);
            GameObject.Destroy(grouplist[i].gameObject);
        }

        // The list is emptied so a later open does not try to destroy rows that are already gone.
        grouplist.Clear();
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID, null);
    }
}
