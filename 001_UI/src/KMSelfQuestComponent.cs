/*
 * Panel for the player's own kingdom quest. SetData reads my quest record. When it has a quest id,
 * it fills the description, progress, reward and score icons, stars and buttons and shows the
 * received group; otherwise it shows the not-received group. OnSecond, called by the main dialog
 * every second and at the end of SetData, updates the remaining-time label according to state.
 * Submit snapshots the score first so the rewards popup can show the gain.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class KMSelfQuestComponent : MonoBehaviour
{
    [SerializeField]
    private GameObject _goReceived;
    [SerializeField]
    private GameObject _goNotReceived;
    [SerializeField]
    private UILabel _labelDesc;
    [SerializeField]
    private UILabel _labelProgress;
    [SerializeField]
    private UILabel _labelRemainTime;
    [SerializeField]
    private SimpleItemIcon[] _itemIconList;
    [SerializeField]
    private GameObject[] _stars;
    [SerializeField]
    private UIButton _buttonSubmit;
    [SerializeField]
    private UIButton _buttonAbort;

    private UserKingdomQuestData _userKMData;
    private KDActivityTaskInfo _taskInfo;
    /// <summary>
    /// Job found by the record's LimitJob; its LeftTime drives the countdown, and a null job counts
    /// as 0 seconds.
    /// </summary>
    private JobHandle _job;
    private long _taskScore;

    public void Initialize()
    {
        _goReceived.gameObject.SetActive(false);
        _goNotReceived.gameObject.SetActive(false);
    }

    public void SetData()
    {
        _userKMData = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
        if (_userKMData != null && _userKMData.QuestID > 0)
        {
            _job = JobManager.Instance.GetJob(_userKMData.LimitJob);
            _taskInfo = ConfigManager.inst.DB_KDActivityTask.GetData(_userKMData.QuestID);

            _labelDesc.text = KMQuestManager.Instance.GetQuestDescription(_taskInfo, false);
            double require_num = KMQuestManager.Instance.ParseTaskValue(_taskInfo.RequireValue, _taskInfo, false);
            double current_num = KMQuestManager.Instance.ParseTaskValue(_userKMData.CurrentNum, _taskInfo, true);
            _labelProgress.text = Utils.XLAT("event_alliance_tourney_progress", "0", current_num.ToString(), "1", require_num.ToString());

            KDActivityTaskRewardsInfo rewards_info = ConfigManager.inst.DB_KDActivityTaskRewards.GetData(_userKMData.RewardID);
            List<Reward.RewardsValuePair> items = rewards_info.Rewards.GetRewards();
            SimpleItemIcon _itemIcon;
            // Slot 0 gets the first reward item only when the reward list is non-empty, so with no
            // rewards it keeps its earlier data. Slot 1 always gets the score item with the task's
            // PlayerScore.
            if (items != null && items.Count > 0)
            {
                _itemIcon = _itemIconList[0];
                Reward.RewardsValuePair reward = items[0];
                ItemStaticInfo item_info = ConfigManager.inst.DB_Items.GetItem(reward.internalID);
                _itemIcon.SetData(item_info, (long)reward.value);
            }
            _itemIcon = _itemIconList[1];
            ItemStaticInfo score_info = KMQuestConfig.ScoreItemInfo;
            _itemIcon.SetData(score_info, _taskInfo.PlayerScore);

            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].SetActive(i < _taskInfo.Star);
            }
            // Once the current count reaches the required count, submit is enabled and abort
            // hidden. At 8 of 10, submit is disabled and abort shown.
            bool removable = _userKMData.CurrentNum >= _userKMData.RequireNum;
            _buttonSubmit.isEnabled = removable;
            _buttonAbort.gameObject.SetActive(!removable);

            _goReceived.gameObject.SetActive(true);
            _goNotReceived.gameObject.SetActive(false);

            OnSecond();
        }
        else
        {
            _job = null;
            _taskInfo = null;
            _goReceived.gameObject.SetActive(false);
            _goNotReceived.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Checked in order: a Doing quest shows the job countdown, a Fail quest shows overtime, and
    /// otherwise a reached count shows completed. Any other case leaves the label as it was.
    /// </summary>
    public void OnSecond()
    {
        if (_taskInfo != null)
        {
            if (_userKMData.State == UserKingdomQuestData.QuestState.Doing)
            {
                long time = _job != null ? _job.LeftTime() : 0;
                string time_str = Utils.FormatTime(time, true, false, true);
                _labelRemainTime.text = Utils.XLAT("event_world_quest_time", "0", time_str);
                _labelRemainTime.color = Utils.GetColorFromHex(0xE9C99DFF);
            }
            else if (_userKMData.State == UserKingdomQuestData.QuestState.Fail)
            {
                _labelRemainTime.text = Utils.XLAT("toast_overtime");
                _labelRemainTime.color = ColorConstant.Red;
            }
            else if (_userKMData.CurrentNum >= _userKMData.RequireNum)
            {
                _labelRemainTime.text = Utils.XLAT("toast_completed");
                _labelRemainTime.color = ColorConstant.Green;
            }
        }
    }

    public void OnSubmitClick()
    {
        // Score snapshot taken before the request. In the callback, curScore is the record's score
        // at that moment minus this snapshot, and score is read from the response's "score" key.
        _taskScore = _userKMData.UserKingdomScore;
        KMQuestManager.Instance.RequestSubmit((ht) =>
        {
            long score = 0;
            DatabaseTools.UpdateData(ht, "score", ref score);
            KMKingdomRewardsCollectionPopup.OpenParameter parameter = new KMKingdomRewardsCollectionPopup.OpenParameter();
            parameter.score = score;
            parameter.curLevel = KMQuestManager.Instance.ShowData.AllianceCurLevel;
            parameter.curScore = _userKMData.UserKingdomScore - _taskScore;
            UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomRewardsCollectionPopup", parameter);
        });
    }

    public void OnAbortClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMQuestAbortPopup", null);
    }
}
