/*
 * Drives the quest-release panel. On show it asks KMQuestManager to sync, subscribes to its
 * show-data and release-result events and to a per-second tick, then fills the labels, the slider
 * and the star icons from the manager's state and config. Hiding removes those handlers and clears
 * the stars. The release button is enabled only by UpdateUI. A successful release refreshes the
 * view and posts a chat notice, and later data updates only move the slider.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class KMReleaseMissionPopup : Popup {

    [SerializeField] private UILabel _labelContent;
    [SerializeField] private UILabel _labelTaskCount;
    [SerializeField] private UILabel _labelTaskCooldown;
    [SerializeField] private UITexture _textureTask;
    [SerializeField] private UILabel _labelTaskProgress;
    [SerializeField] private UILabel _labelTaskHint;
    [SerializeField] private MultiLayerSlider _slider;
    [SerializeField] private UIButton _buttonReleaseTask;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _itemPrefab;

    private TemplateAutoGenerator _autoGenerator;
    
    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        _buttonReleaseTask.isEnabled = false;
        KMQuestManager.Instance.SyncShowData();
        // Handlers are attached here and detached in OnHide. Each show must be matched by a hide,
        // or the same handler is added twice and fires twice.
        AddEventHandler();
        UpdateUI();
        UpdateStar();
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
        RemoveEventHandler();
        ClearData();
    }

    public void OnCloseClick() {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnTaskReleaseClick() {
        KMQuestManager.Instance.ReleaseQuests();
    }

    private void AddEventHandler() {
        KMQuestManager.Instance.OnShowDataUpdated += OnShowDataUpdated;
        KMQuestManager.Instance.OnQuestReleaseSuccessed += OnQuestReleaseSuccessed;
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void RemoveEventHandler() {
        KMQuestManager.Instance.OnShowDataUpdated -= OnShowDataUpdated;
        KMQuestManager.Instance.OnQuestReleaseSuccessed -= OnQuestReleaseSuccessed;
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnShowDataUpdated() {
        UpdateSlider();
    }

    /// <summary>
    /// An err of 0 means success and a positive err shows a failure toast. Negative values are
    /// ignored without any feedback.
    /// </summary>
    private void OnQuestReleaseSuccessed(long err) {
        if (err == 0L) {
            UpdateUI();
            ChatMessageManager.SendKingdomMobilizationTaskRelease(PlayerData.inst.userData.userName);
        }
        else if (err > 0L) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_quest_release_fail"));
        }
    }
    private void OnSecond(int time) {
        // The tick refreshes every second while a cooldown end time is stored. UpdateUI then works
        // out whether any time is actually left.
        if (KMQuestManager.Instance.QuestReleaseCooldownTime > 0) {
            UpdateUI();
        }
    }

    private void UpdateSlider() {
        long score = KMQuestManager.Instance.QuestReleaseScore;
        long maxScore = ConfigManager.inst.DB_KDActivityRefreshRelease.GetMaxScoreByInternalId(KMQuestManager.Instance.QuestGroupId);
        long layer = KMQuestManager.Instance.QuestReleaseAvailableTimes;
        // The cast applies to score before %, so this is the fill of the current layer: score 250
        // with maxScore 100 gives 50 / 100 = 0.5. A maxScore of 0 gives NaN.
        float value = (float)score % maxScore / maxScore;
        _slider.SetLayer((int)layer, value);
    }

    private void UpdateUI() {
        long totalCount = KMQuestManager.Instance.QuestReleaseTotalCount;
        long availableCount = KMQuestManager.Instance.QuestReleaseAvailableTimes;
        // The cooldown is stored as an end timestamp. Subtracting the server time leaves the time
        // remaining, and zero or less means the cooldown is over.
        long cooldown = KMQuestManager.Instance.QuestReleaseCooldownTime - NetServerTime.inst.ServerTimestamp;
        long taskCount = ConfigManager.inst.DB_KDActivityTaskPlank.GetTaskTotalCountByType("release");

        if (cooldown > 0) {
            _labelTaskCooldown.text = Utils.XLAT("toast_quest_next_release", "0", Utils.FormatTime(cooldown, true));
        }
        else {
            _labelTaskCooldown.text = string.Empty;
        }

        // The hint depends on whether releases have been used up from the total or are all still
        // available.
        if (availableCount < totalCount) {
            _labelTaskHint.text = Utils.XLAT("event_random_quest_energy");
        }
        else {
            _labelTaskHint.text = Utils.XLAT("event_random_quest_increase");
        }
        _labelContent.text = Utils.XLAT("event_random_quest_description", "0", totalCount, "1", taskCount, "2", ConfigManager.inst.DB_KDActivityRefreshRelease.GetStarByInternalId(KMQuestManager.Instance.QuestGroupId));
        _labelTaskProgress.text = Utils.XLAT("toast_release_times", "0", availableCount, "1", totalCount);
        _labelTaskCount.text = "x" + taskCount;
        BuilderFactory.Instance.HandyBuild(_textureTask, KMQuestManager.RELEASE_TASK_IMAGE_PATH, null, true, true, string.Empty);
        // Release requires authority from the manager, a finished cooldown and at least one
        // release left.
        _buttonReleaseTask.isEnabled = KMQuestManager.Instance.Authority && cooldown <= 0 && availableCount > 0;
        UpdateSlider();
    }

    private void ClearData() {
        if (_autoGenerator != null) {
            _autoGenerator.Clear();
        }
    }

    private void UpdateStar() {
        // Items made by the previous generator are cleared first, so that showing the popup again
        // does not stack a second set of stars.
        ClearData();
        int level = (int) ConfigManager.inst.DB_KDActivityRefreshRelease.GetStarByInternalId(KMQuestManager.Instance.QuestGroupId);
        // Stars are capped at five: star level 7 yields five entries and 0 yields none. The zero
        // values only set how many items the generator creates.
        List<int> list = new List<int>(new int[Mathf.Min(level, 5)]);
        _autoGenerator = new TemplateAutoGenerator(null, _table, _itemPrefab);
        _autoGenerator.Set(list);
    }

}
