/*
 * Popup that lets the alliance leader hand out alliance rewards to members one at a time, and
 * shows other members the same lists read-only. Opening it queries the reward state from one of
 * two server actions, chosen by whether the war is over and a round is given. The decoded
 * AllianceRewardData is kept in rewardData, and every eligibility check reads it. After a
 * successful reward query a member-info request follows, and its success builds the member grid on
 * the left and the reward grid on the right. Distributing sends the selected member and reward,
 * patches rewardData locally on success and rebuilds both grids from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UI;
using UnityEngine;

public class Alliance1v1RewardDistributionPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {        
        /// <summary>
        /// Its Key is sent as the phase of both the reward query and the assignment in the
        /// round-based path.
        /// </summary>
        public RoundData roundData;
        /// <summary>
        /// Read together with roundData: the phase-based actions are used only when this is false
        /// and roundData is set; otherwise the Ava actions are used.
        /// </summary>
        public bool isWarRuning;
    }

    public UILabel popupTitle;
    public UILabel memberTitle;
    public UILabel memberName;
    public UILabel memberScore;
    public UILabel condition;
    public UILabel distributeLabel;

    public UIGrid leftGrid;
    public UIGrid rightGrid;
    public GameObject memberTemplate;
    public GameObject rewardTemplate;
    public UIButton distributeBtn;
    public UILabel noAllianceReward;
    public UILabel personalScoreHint;

    private const string POPUP_TITLE = "alliance_warfare_assign_rewards_button";
    private const string MEMBER_TITLE = "alliance_warfare_rank";
    private const string PLAYER_NAME = "alliance_warfare_lord_name";
    private const string MEMBER_SCORE = "alliance_warfare_contributions";
    private const string ONE_GIFT_NOTICE = "alliance_warfare_one_gift_notice";

    private const string ASSIGNED = "toast_alliance_warfare_lord_assigned";
    private const string ZERO_SCORE = "alliance_warfare_zero_score_notice";
    private const string NOT_IN_ALLIANCE = "alliance_warfare_not_in_alliance_notice";
    private const string NOT_ALL_SELECTED = "toast_alliance_warfare_gift_target_choosen";

    private const string NO_ALLIANCE_REWARD = "event_alliance_fight_no_alliance_reward";
    private const string ALLIANCE_REWARD = "id_alliance_rewards";
    private const string REWARD_NOT_READY = "alliance_warfare_alliance_reward_not_ready";
    private const string REWARD_DISTRIBUTE_AFTER_WAR = "alliance_warfare_not_close_no_reward";

    private const string PERSONAL_SCORE_HINT = "event_alliance_fight_alliance_reward_hint";

    /// <summary>
    /// Rows shown to the leader while rewards remain unassigned: eligible members first, then
    /// ineligible ones, each group sorted by CompareCanBeDistributed.
    /// </summary>
    private List<AllianceMemberItemData> leaderView = new List<AllianceMemberItemData>();
    private List<AllianceMemberItemData> canBeDistributed = new List<AllianceMemberItemData>();
    private List<AllianceMemberItemData> canNotBeDistributed = new List<AllianceMemberItemData>();
    /// <summary>
    /// Holds the same members as leaderView, but is re-sorted as one list by score, title and uid,
    /// so the eligibility grouping is lost.
    /// </summary>
    private List<AllianceMemberItemData> memberView = new List<AllianceMemberItemData>();
    private List<AllianceMemberItemRender> memberRenderList = new List<AllianceMemberItemRender>();
    private List<AllianceRewardItemRender> rewardRenderList = new List<AllianceRewardItemRender>();
    private List<AllianceRewardItemData> rewardDataList = new List<AllianceRewardItemData>();

    /// <summary>
    /// Set only for the alliance leader, by the click handlers; both selections must be set before
    /// a distribution is sent.
    /// </summary>
    private AllianceMemberItemRender currentSelectedMember = null;
    private AllianceRewardItemRender currentSelectedReward = null;
    /// <summary>
    /// The reward being assigned while the request is in flight; UpdateRewardData uses it to find
    /// the reward_list entry to patch.
    /// </summary>
    private AllianceRewardItemRender distributedReward = null;
    /// <summary>
    /// Set by Decode when the server answers with a null ret; it switches the reward panel to a
    /// not-ready notice instead of the grid.
    /// </summary>
    private bool rewardNotReady;
    private AllianceRewardData rewardData = null;
    private Parameter _parameter;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        _parameter = orgParam as Parameter;

        // The same test picks the assignment action in OnDistributeBtnClicked, so the query and
        // the assignment always go to the same pair of endpoints.
        if (!_parameter.isWarRuning && _parameter.roundData != null)
        {
            RequestPeakednessBattleAward(RequestAllianceAwardCallback, true);
        }
        else
        {
            RequestAllianceAward(RequestAllianceAwardCallback, true);
        }

        // Only the static labels are set here; the grids are built later, after both the reward
        // and member requests succeed.
        UpdateUI();
    }

    void UpdateUI()
    {
        UpdateStaticElements();
    }

    /// <summary>
    /// Returns true when any reward_list entry is already assigned to uid, and false when there is
    /// no reward data.
    /// </summary>
    bool HasBeenDistributed(long uid)
    {
        bool ret = false;

        if (rewardData != null && rewardData.reward_list != null)
        {
            for (int i = 0; i < rewardData.reward_list.Count; i++)
            {
                if (uid == rewardData.reward_list[i].uid)
                {
                    ret = true;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Keys of member_scores are uid strings, and a key that fails to parse compares as 0. A member
    /// counts as contributing only with a score above 0, so a zero score or a missing entry gives
    /// false.
    /// </summary>
    bool HasContributed(long uid)
    {
        bool ret = false;

        if (rewardData != null && rewardData.member_scores != null)
        {
            foreach (var memberScore in rewardData.member_scores)
            {
                long memberUid = 0;
                string key = memberScore.Key;
                long.TryParse(key, out memberUid);
                if (uid == memberUid)
                {
                    string scoreStr = memberScore.Value;
                    long score = 0;
                    DB.DatabaseTools.UpdateData(scoreStr, ref score);
                    if (score > 0)
                    {
                        ret = true;
                        break;
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// leave_users holds uids as strings, so the uid is compared in its decimal string form.
    /// </summary>
    bool HasLeftAlliance(long uid)
    {
        bool ret = false;

        string uidStr = uid.ToString();
        if (rewardData != null && rewardData.leave_users != null)
        {
            for (int i = 0; i < rewardData.leave_users.Count; i++)
            {
                if (uidStr == rewardData.leave_users[i])
                {
                    ret = true;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// A member is eligible only when they have no reward yet, have a positive score and have not
    /// left.
    /// </summary>
    bool CanbeDistributed(long uid)
    {
        if (HasBeenDistributed(uid))
            return false;
        if (!HasContributed(uid))
            return false;
        if (HasLeftAlliance(uid))
            return false;

        return true;
    }

    /// <summary>
    /// Looks up the score by its uid string key; a missing key or an unparsable value yields 0,
    /// since TryParse writes 0 on failure.
    /// </summary>
    long GetScore(long uid)
    {
        long score = 0;

        string uidStr = uid.ToString();
        if (rewardData != null && rewardData.member_scores != null)
        {
            if (rewardData.member_scores.ContainsKey(uidStr))
            {
                long.TryParse(rewardData.member_scores[uidStr], out score);
            }
        }

        return score;
    }

    /// <summary>
    /// Leader here means the alliance creator; only this user can select rows and distribute.
    /// </summary>
    bool IsAllianceLeader()
    {
        return PlayerData.inst.allianceData.creatorId == PlayerData.inst.uid;
    }

    /// <summary>
    /// A reward_list entry with uid 0 is treated as unassigned. With no reward data the method
    /// returns true, which sends ShowMemberView to memberView.
    /// </summary>
    bool AreAllRewardsDistributed()
    {
        bool ret = true;

        if (rewardData != null && rewardData.reward_list != null)
        {
            for (int i = 0; i < rewardData.reward_list.Count; i++)
            {
                if (rewardData.reward_list[i].uid == 0)
                {
                    ret = false;
                    break;
                }
            }
        }

        return ret;
    }

    void UpdateStaticElements()
    {
        memberTitle.text = Utils.XLAT(MEMBER_TITLE);
        memberName.text = Utils.XLAT(PLAYER_NAME);
        memberScore.text = Utils.XLAT(MEMBER_SCORE);
        condition.text = Utils.XLAT(ONE_GIFT_NOTICE);
        distributeLabel.text = Utils.XLAT(POPUP_TITLE);
        // The minimum individual score comes from game config, defaulting to 0, and fills the hint
        // after a literal "0" argument.
        long personalScore = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_individual_reward_score_req_min", 0);
        personalScoreHint.text = Utils.XLAT(PERSONAL_SCORE_HINT, new object[] { "0", personalScore});

        if (IsAllianceLeader())
        {
            popupTitle.text = Utils.XLAT(POPUP_TITLE);
        }
        else
        {
            popupTitle.text = Utils.XLAT(ALLIANCE_REWARD);
        }
    }
        

    /// <summary>
    /// Rebuilds the member data lists from PlayerData.inst.allianceData rather than from the
    /// member-info response, then renders the left grid.
    /// </summary>
    void UpdateAllianceMembers()
    {
        ClearMemeberLists();

        foreach (DB.AllianceMemberData member in PlayerData.inst.allianceData.members.datas.Values)
        {
            // Members without a cached user record get an empty name.
            string name = string.Empty;
            DB.UserData userdata = DB.DBManager.inst.DB_User.Get(member.uid);
            if (userdata != null)
            {
                name = userdata.userName;
            }

            AllianceMemberItemData data = new AllianceMemberItemData();
            data.uid = member.uid;
            data.title = member.title;
            data.name = name;
            data.score = GetScore(member.uid);

            if (CanbeDistributed(member.uid))
                canBeDistributed.Add(data);
            else
            {
                // Only one reason flag is set, by priority: already rewarded, then left, then zero
                // score. For example, a member who was rewarded and then left shows as rewarded.
                if (HasBeenDistributed(member.uid))
                    data.hasBeenDistributed = true;
                else if (HasLeftAlliance(member.uid))
                    data.hasLeftAlliace = true;
                else if (!HasContributed(member.uid))
                    data.hasNotContributed = true;

                canNotBeDistributed.Add(data);
            }
        }

        canBeDistributed.Sort(CompareCanBeDistributed);
        canNotBeDistributed.Sort(CompareCanBeDistributed);

        // Both views start with the eligible group; memberView is then re-sorted as a whole.
        MergeDataList(leaderView, canBeDistributed, canNotBeDistributed);
        MergeDataList(memberView, canBeDistributed, canNotBeDistributed);
        memberView.Sort(CompareCanNotBeDistributed);
        
        if (null != PlayerData.inst.allianceData)
        {
            ShowMemberView(IsAllianceLeader());
        }
    }

    /// <summary>
    /// Appends to desList without clearing it, so callers must clear it first, as ClearMemeberLists
    /// does.
    /// </summary>
    void MergeDataList(List<AllianceMemberItemData> desList, List<AllianceMemberItemData> firstSrc, List<AllianceMemberItemData> secondSrc)
    {        
        desList.AddRange(firstSrc);
        desList.AddRange(secondSrc);
    }

    /// <summary>
    /// The leader gets the grouped leaderView only while some reward is still unassigned;
    /// otherwise, and for every other member, the flat memberView is shown.
    /// </summary>
    void ShowMemberView(bool isAllianceLeader)
    {
        List<AllianceMemberItemData> dataList = null;
        if (isAllianceLeader && !AreAllRewardsDistributed())
        {
            dataList = leaderView;
        }
        else
        {
            dataList = memberView;
        }

        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject child = GameObject.Instantiate(memberTemplate);
            child.transform.parent = leftGrid.transform;
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.SetActive(true);

            AllianceMemberItemRender render = child.GetComponent<AllianceMemberItemRender>();
            render.OnClickedHandler += OnMemberClickedHandler;
            render.FeedData(dataList[i], rewardNotReady);

            memberRenderList.Add(render);
        }

        leftGrid.repositionNow = true;
        // Selecting the first row here takes effect only for the leader, since
        // OnMemberClickedHandler ignores other users.
        OnMemberClickedHandler(memberRenderList[0]);
    }

    /// <summary>
    /// There are three outcomes: a not-ready notice, a rebuilt reward grid, or no change when the
    /// flag is unset and reward_list is missing.
    /// </summary>
    void UpdateAllianceRewards()
    {
        if (rewardNotReady)
        {
            noAllianceReward.gameObject.SetActive(true);   
            condition.gameObject.SetActive(false);
            distributeBtn.gameObject.SetActive(false);
            // The notice text depends on whether server time is past the alliance war fight end.
            if (IsActivityFightEnd())
            {
                noAllianceReward.text = Utils.XLAT(REWARD_NOT_READY);
            }
            else
            {
                noAllianceReward.text = Utils.XLAT(REWARD_DISTRIBUTE_AFTER_WAR);
            }
        }
        else
        if(rewardData != null && rewardData.reward_list != null)
        {
            rewardDataList.Clear();

            for (int i = 0; i < rewardData.reward_list.Count; i++)
            {
                AllianceRewardItemData data = new AllianceRewardItemData();

                int index = rewardData.reward_list[i].index;
                int itemId = rewardData.reward_list[i].item_id;
                // Each reward entry is shown as a single item.
                int count = 1;

                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemId);

                data.uid = rewardData.reward_list[i].uid;
                data.count = count;
                data.itemInfo = item;
                data.index = index;
                data.itemId = itemId;
                // Flags rewards whose assigned uid appears in leave_users.
                data.leftAlliance = HasLeftAlliance(rewardData.reward_list[i].uid);

                rewardDataList.Add(data);
            }

            ShowRewardView();
        }
    }

    /// <summary>
    /// Creates one row per reward. The distribute button is shown whenever there are rewards but
    /// enabled only for the leader, and the one-gift condition is shown only to the leader.
    /// </summary>
    void ShowRewardView()
    {
        if (rewardDataList.Count > 0)
        {
            for (int i = 0; i < rewardDataList.Count; i++)
            {
                GameObject child = GameObject.Instantiate(rewardTemplate);
                child.transform.parent = rightGrid.transform;
                child.transform.localPosition = Vector3.zero;
                child.transform.localScale = Vector3.one;
                child.SetActive(true);

                AllianceRewardItemRender render = child.GetComponent<AllianceRewardItemRender>();
                render.OnClickedHandler += OnRewardClickedHandler;
                render.FeedData(rewardDataList[i]);

                rewardRenderList.Add(render);
            }

            rightGrid.repositionNow = true;
            distributeBtn.gameObject.SetActive(true);
            noAllianceReward.gameObject.SetActive(false);

            if (IsAllianceLeader())
            {
                popupTitle.text = Utils.XLAT(POPUP_TITLE);
                // Enabled here before any reward is selected; OnRewardClickedHandler then narrows
                // it to unassigned rewards.
                distributeBtn.isEnabled = true;
                condition.gameObject.SetActive(true);
            }
            else
            {
                popupTitle.text = Utils.XLAT(ALLIANCE_REWARD);
                distributeBtn.isEnabled = false;
                condition.gameObject.SetActive(false);
            }
        }
        else
        {
            noAllianceReward.gameObject.SetActive(true);
            condition.gameObject.SetActive(false);
            distributeBtn.gameObject.SetActive(false);
            noAllianceReward.text = Utils.XLAT(NO_ALLIANCE_REWARD);
        }
    }

    /// <summary>
    /// Orders by score descending, then title descending. For example, scores 50 and 80 give
    /// Math.Sign(80 - 50) = 1, so the 80 row comes first; equal scores with titles 2 and 4 put
    /// title 4 first.
    /// </summary>
    int CompareCanBeDistributed(AllianceMemberItemData dataL, AllianceMemberItemData dataR)
    {
        if (dataL.score == dataR.score)
        {
            return Math.Sign(dataR.title - dataL.title);
        }

        return Math.Sign(dataR.score - dataL.score);
    }

    /// <summary>
    /// Uses the same order as CompareCanBeDistributed, with uid ascending as the final tie-break,
    /// so equal score and title still give a fixed order.
    /// </summary>
    int CompareCanNotBeDistributed(AllianceMemberItemData dataL, AllianceMemberItemData dataR)
    {
        if (dataL.score == dataR.score)
        {
            if (dataL.title == dataR.title)
                return Math.Sign(dataL.uid - dataR.uid);
            return Math.Sign(dataR.title - dataL.title);
        }
        return Math.Sign(dataR.score - dataL.score);
    }

    private bool IsActivityFightEnd()
    {
        bool result = false;
        // The comparison is strict: at exactly FightEndTime the fight still counts as running.
        if(NetServerTime.inst.ServerTimestamp > ActivityManager.Instance.allianceWar.FightEndTime) {
            result = true;
        }
        return result;
    }

    #region EventHandler

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        // Destroys the rows and empties the lists; rewardData and the selections are kept.
        ClearData();
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    void ClearData()
    {
        ClearMemberRenderList();
        ClearRewardRenderList();
        ClearMemeberLists();
        ClearRewardsLists();
    }

    void ClearMemeberLists()
    {
        canBeDistributed.Clear();
        canNotBeDistributed.Clear();
        leaderView.Clear();
        memberView.Clear();
    }

    void ClearRewardsLists()
    {
        rewardDataList.Clear();
    }

    void ClearMemberRenderList()
    {
        for (int i = 0; i < memberRenderList.Count; i++)
        {
            // Rows are detached from the grid before Destroy, because Unity defers destruction to
            // the end of the frame and a rebuild in the same frame would otherwise lay them out
            // alongside the new rows.
            memberRenderList[i].gameObject.transform.parent = null;
            memberRenderList[i].gameObject.SetActive(false);
            memberRenderList[i].OnClickedHandler -= OnMemberClickedHandler;
            UnityEngine.Object.Destroy(memberRenderList[i].gameObject);
        }
        memberRenderList.Clear();
    }

    void ClearRewardRenderList()
    {
        for (int i = 0; i < rewardRenderList.Count; i++)
        {
            rewardRenderList[i].gameObject.transform.parent = null;
            rewardRenderList[i].gameObject.SetActive(false);
            rewardRenderList[i].OnClickedHandler -= OnRewardClickedHandler;

            // Releases the row's item display before the object is destroyed.
            rewardRenderList[i].itemRender.Release();
            UnityEngine.Object.Destroy(rewardRenderList[i].gameObject);
        }
        rewardRenderList.Clear();
    }

    /// <summary>
    /// Single selection for the leader: a new row deselects the previous one, and clicking the
    /// selected row again keeps it selected.
    /// </summary>
    void OnMemberClickedHandler(AllianceMemberItemRender render)
    {
        if (IsAllianceLeader())
        {
            if (null == currentSelectedMember)
            {
                currentSelectedMember = render;
                currentSelectedMember.Select = true;
            }
            else if (currentSelectedMember != render)
            {
                currentSelectedMember.Select = false;
                currentSelectedMember = render;
                currentSelectedMember.Select = true;
            }
        }
    }

    void OnRewardClickedHandler(AllianceRewardItemRender render)
    {
        if (IsAllianceLeader())
        {
            if (null == currentSelectedReward)
            {
                currentSelectedReward = render;
                currentSelectedReward.Select = true;
            }
            else if (currentSelectedReward != render)
            {
                currentSelectedReward.Select = false;
                currentSelectedReward = render;
                currentSelectedReward.Select = true;
            }

            // uid 0 means the reward is unassigned, so the button is usable only for such a
            // reward.
            if (currentSelectedReward.Data.uid == 0)
                distributeBtn.isEnabled = true;
            else
                distributeBtn.isEnabled = false;
        }
    }


    /// <summary>
    /// Re-checks the selected member with the same rules as CanbeDistributed and shows a toast for
    /// the first failing rule, since the leader view also lists ineligible members.
    /// </summary>
    public void OnDistributeBtnClicked()
    {
        if (IsAllianceLeader())
        {
            if (null != currentSelectedMember && null != currentSelectedReward)
            {
                if (HasBeenDistributed(currentSelectedMember.Data.uid))
                {
                    UIManager.inst.toast.Show(Utils.XLAT(ASSIGNED));
                    return;
                }
                else if (HasLeftAlliance(currentSelectedMember.Data.uid))
                {
                    UIManager.inst.toast.Show(Utils.XLAT(NOT_IN_ALLIANCE));
                    return;
                }
                else if (!HasContributed(currentSelectedMember.Data.uid))
                {
                    UIManager.inst.toast.Show(Utils.XLAT(ZERO_SCORE));
                    return;
                }


                // Kept so that the success callback can patch the matching reward_list entry.
                distributedReward = currentSelectedReward;

                if(!_parameter.isWarRuning && _parameter.roundData != null) {
                    SendPeakednessBattleDistributeRequest(DistributeReqeusetCallback, true);
                }
                else {
                    SendDistributeRequest(DistributeReqeusetCallback, true);
                }
            }
            else
            {
                UIManager.inst.toast.Show(Utils.XLAT(NOT_ALL_SELECTED));
            }
        }
    }

    /// <summary>
    /// Rebuilds both grids only on success, and only once reward data has been decoded.
    /// </summary>
    void OnRequestCallback(bool ret, object data)
    {
        if (ret && null != rewardData)
        {
            UpdateAllianceMembers();
            UpdateAllianceRewards();
        }
    }

    /// <summary>
    /// Applies the assignment locally instead of re-querying: the reward_list entry that matches
    /// both the item_id and the index of distributedReward gets the selected member's uid. It reads
    /// currentSelectedMember, so it must run before the selection is cleared.
    /// </summary>
    void UpdateRewardData()
    {
        if (null != distributedReward)
        {
            for (int i = 0; i < rewardData.reward_list.Count; i++)
            {
                if (rewardData.reward_list[i].item_id == distributedReward.Data.itemId && rewardData.reward_list[i].index == distributedReward.Data.index)
                {
                    rewardData.reward_list[i].uid = currentSelectedMember.Data.uid;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// A Hashtable holding key "ret" with a null value means the rewards are not ready, and
    /// rewardData is left as it is. Any other payload is converted to JSON and deserialized into
    /// AllianceRewardData.
    /// </summary>
    private void Decode(object orgData)
    {
        if (orgData == null)
        {
            return;
        }

        Hashtable ht = orgData as Hashtable;
        if (ht.ContainsKey("ret") && ht["ret"] == null)
        {
            rewardNotReady = true;
            return;
        }

        string strData = Utils.Object2Json(orgData);
        rewardData = JsonReader.Deserialize<AllianceRewardData>(strData);
    }

    private void RequestAllianceAwardCallback(bool ret, object data)
    {        
        if (ret)
        {
            // Unity's overloaded equality makes this true once the popup has been destroyed, so no
            // UI work happens after the popup is gone.
            if (this == null) return;

            // On a failed reward query the chain stops here and the grids are never built.
            SendGetAllianceMemberRequest(AllianceMemberRequestCallback, false);
        }
    }

    private void RequestAllianceAward(Action<bool, object> callback, bool blockScreen = false)
    {
        MessageHub.inst.GetPortByAction("Ava:queryAllianceReward").
            SendRequest(null, (bool ret, object data) =>
            {
                if (ret)
                {
                    Decode(data);
                }
                if (callback != null)
                {
                    callback(ret, data);
                }
            }, blockScreen);
    }

    private void RequestPeakednessBattleAward(Action<bool, object> callback, bool blockScreen = false)
    {
        Hashtable postData = new Hashtable();
        // The phase key identifies the round whose rewards are queried.
        postData.Add("phase", _parameter.roundData.Key);
        MessageHub.inst.GetPortByAction("anniversary2:getPhaseAllianceRewardInfo").
            SendRequest(postData, (bool ret, object data) =>
            {
                if (ret)
                {
                    Decode(data);
                }
                if (callback != null)
                {
                    callback(ret, data);
                }
            }, blockScreen);
    }

    /// <summary>
    /// Order matters here. The local patch reads the current selection, ClearData then destroys the
    /// old rows, and the selection is reset before the grids are rebuilt and the first row is
    /// auto-selected again.
    /// </summary>
    private void DistributeReqeusetCallback(bool ret, object data)
    {
        if (ret)
        {
            UpdateRewardData();
            ClearData();
            currentSelectedMember = null;
            currentSelectedReward = null;
            UpdateAllianceMembers();
            UpdateAllianceRewards();
        }
    }

    private void SendDistributeRequest(Action<bool, object> callback, bool blockScreen = false)
    {
        Hashtable postData = new Hashtable();
        // The reward id is rank, item id and index joined by colons; for example, rank 3, item
        // 1001 and index 2 give "3:1001:2".
        postData["idx"] = rewardData.rank + ":" + currentSelectedReward.Data.itemId.ToString() + ":" + currentSelectedReward.Data.index.ToString();
        postData["to_uid"] = currentSelectedMember.Data.uid;

        MessageHub.inst.GetPortByAction("Ava:assignAllianceReward").
            SendRequest(postData, (bool ret, object data) =>
            {
                if (callback != null)
                {
                    callback(ret, data);
                }
            }, blockScreen);
    }

    private void SendPeakednessBattleDistributeRequest(Action<bool, object> callback, bool blockScreen = false)
    {
        Hashtable postData = new Hashtable();
        postData["phase"] = _parameter.roundData.Key;
        // Uses the same id format as SendDistributeRequest, sent under item_idx together with the
        // round phase.
        postData["item_idx"] = rewardData.rank + ":" + currentSelectedReward.Data.itemId.ToString() + ":" + currentSelectedReward.Data.index.ToString();
        postData["to_uid"] = currentSelectedMember.Data.uid;

        MessageHub.inst.GetPortByAction("anniversary2:assignPhaseAllianceReward").
            SendRequest(postData, (bool ret, object data) =>
            {
                if (callback != null)
                {
                    callback(ret, data);
                }
            }, blockScreen);
    }

    private void AllianceMemberRequestCallback(bool ret, object data)
    {
        if (ret)
        {
            if (this == null) return;

            UpdateAllianceMembers();
            UpdateAllianceRewards();
        }
    }

    /// <summary>
    /// The callback runs only on success, so a failed member query leaves the grids unbuilt.
    /// </summary>
    private void SendGetAllianceMemberRequest(Action<bool, object> callback, bool blockScreen = true)
    {
        Hashtable postData = new Hashtable();
        postData["alliance_id"] = PlayerData.inst.allianceId;
        MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").
            SendRequest(postData, (bool ret, object data) =>
            {
                if (ret && null != callback)
                {
                    callback(ret, data);
                }

            }, blockScreen);
    }
}
