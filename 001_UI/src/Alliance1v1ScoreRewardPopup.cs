/*
 * Popup listing the configured individual score rewards for the alliance 1v1 event, one row per
 * reward entry, along with the player's current score and notes on the event state. Showing it
 * subscribes to score-ready events from two payloads and builds the rows. When the signup round
 * has reached Finish, it first loads reward info from the server. Hiding it destroys the rows and
 * unsubscribes, and claims made in a row are forwarded to the caller through
 * Parameter.onUserScoreClaimed.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Alliance1v1ScoreRewardPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        /// <summary>
        /// 个人奖励界面成功领取奖励后的回调
        /// </summary>
        public Action onUserScoreClaimed;
        public RoundData roundData;
        public bool warRunning;
        public bool isWonderReward;
    }

    [SerializeField]
    UILabel _labelCurrentScore;

    [SerializeField]
    UIScrollView _scrollView;

    [SerializeField]
    UIGrid _tableContainer;

    [SerializeField]
    AllianceWarScoreRewardItem _rewardItemTemplate;
    [SerializeField]
    UILabel wonderDes1;
    [SerializeField]
    UILabel wonderDes2;

    /// <summary>
    /// Rows currently shown; UpdateUI and OnHide destroy all of them before rebuilding or closing.
    /// </summary>
    readonly List<AllianceWarScoreRewardItem> _allPitRewardItem = new List<AllianceWarScoreRewardItem>();
    private Parameter param;
    /// <summary>
    /// When set, Update runs UpdateUI once on the next frame, clearing the flag first.
    /// </summary>
    private bool _uiDirty;

    /// <summary>
    /// User score
    /// </summary>
    private long UserScore
    {
        get { return AllianceWarPayload.Instance.UserScore; }
    }

    /// <summary>
    /// Score of the capital city.
    /// </summary>
    private int WonderScoreLimit
    {
        // Returns scoreMax of the defense row for the player's stronghold level, or 0 when no such
        // row exists.
        get {
            int score = 0;
            var info = ConfigManager.inst.DB_WonderScoreMain.Get("defense", PlayerData.inst.CityData.mStronghold.mLevel);
            if(info != null) {
                score = info.scoreMax;
            }
            return score;
        }
    }

    private List<AllianceWarScoreRewardInfo> AllRewardInfoList
    {
        get { return ConfigManager.inst.DB_Alliance1v1ScoreReward.RewardInfoList; }
    }

    AllianceWarScoreRewardItem CreateRewardItem()
    {
        // A missing template returns null, which makes UpdateUI stop adding rows and skip its
        // label updates.
        if (_rewardItemTemplate == null) return null;
        var go = GameObject.Instantiate(_rewardItemTemplate.gameObject);
        // Passing false keeps the template's local position and scale under the grid.
        go.transform.SetParent(_tableContainer.transform, false);
        go.SetActive(true);

        var item = go.GetComponent<AllianceWarScoreRewardItem>();
        // Each row's claim event is forwarded to the caller through OnUserScoreClaimedHandler.
        item.OnUserScoreClaimed += OnUserScoreClaimedHandler;
        _allPitRewardItem.Add(item);
        return item;
    }

    void DestroyAllRewardItem()
    {
        foreach (var item in _allPitRewardItem)
        {
            // Unity's bool conversion skips rows that are already destroyed.
            if (item)
            {
                item.ClearData();
                item.OnUserScoreClaimed -= OnUserScoreClaimedHandler;
                // DestroyImmediate removes the rows at once, so the grid Reposition in UpdateUI
                // sees only the new rows.
                DestroyImmediate(item.gameObject);
            }
        }
        _allPitRewardItem.Clear();
    }

    void OnUserScoreClaimedHandler()
    {
        if (param != null && param.onUserScoreClaimed != null)
        {
            param.onUserScoreClaimed();
        }
    }

    public override void OnShow(UIControler.UIParameter parameter)
    {
        base.OnShow(parameter);
        param = parameter as Parameter;
        // The template stays hidden; only its clones are activated.
        _rewardItemTemplate.gameObject.SetActive(false);
        AllianceWarPayload.Instance.OnUserScoreReady += OnUserScoreUpdate;
        WonderPayload.Instance.OnUserScoreReady += OnUserScoreUpdate;

        // Once the signup round has reached Finish, reward info is loaded from the server before
        // the rows are built; in earlier states the rows are built right away.
        if ((int)ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState >= (int)RoundState.Finish) {
            AllianceWarPayload.Instance.LoadAlliance1v1UserScoreRewardInfo(() => {
                this.UpdateUI();
            });
        }
        else {
            this.UpdateUI();
        }
    }

    void Update()
    {
        if (_uiDirty)
        {
            _uiDirty = false;
            UpdateUI();
        }
    }

    public override void OnHide(UIControler.UIParameter parameter)
    {
        base.OnHide(parameter);
        DestroyAllRewardItem();
        AllianceWarPayload.Instance.OnUserScoreReady -= OnUserScoreUpdate;
        WonderPayload.Instance.OnUserScoreReady -= OnUserScoreUpdate;
    }

    void UpdateUI()
    {
        DestroyAllRewardItem();

        var rewards = AllRewardInfoList;
        foreach (var item in rewards)
        {
            var i = CreateRewardItem();
            if (i == null)
                return;
            i.InitData();
            // Wonder rewards use the SetData overload that takes an extra flag.
            if (param.isWonderReward) {
                i.SetData(item, true, param.roundData, param.warRunning, true);
            }
            else {
                i.SetData(item, param.roundData, param.warRunning, true);
            }
        }

        Utils.SetActive(wonderDes2.gameObject, true);
        _labelCurrentScore.text = Utils.XLAT("id_current_points") + UserScore;
        if (ActivityManager.Instance.alliance1v1Data.IsSelfFightEnd) {
            wonderDes2.text = Utils.XLAT("event_alliance_fight_individual_rewards_receive_already_sent");
        }
        else {
            wonderDes2.text = Utils.XLAT("event_alliance_fight_individual_rewards_receive_after_event");
        }
        wonderDes1.text = Utils.XLAT("event_alliance_fight_individual_score_condition");
        _tableContainer.Reposition();
        _scrollView.ResetPosition();
    }

    void OnUserScoreUpdate()
    {
        // Events from both payloads land here, but the score always comes from AllianceWarPayload;
        // only the label format differs.
        if (param.isWonderReward) {
            _labelCurrentScore.text = Utils.XLAT("id_current_points") + UserScore;
        }
        else {
            _labelCurrentScore.text = Utils.XLAT("event_royal_battle_personal_score", "0", UserScore);
        }
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
