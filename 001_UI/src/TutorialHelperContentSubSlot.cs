/*
 * Shows one tutorial-helper entry. SetData binds the slot, subscribes to the payload's
 * data-updated event and renders at once, and ClearData must be called to unsubscribe. UpdateUI
 * builds the description from localization parameters chosen by the entry's goto type or formula.
 * It then formats a current/max progress string, which GetOverrideProgressText may replace or
 * blank. When the progress ends up empty, the description moves into the middle label instead.
 * Clicking goto stores the sort info in the payload's click cache before navigating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHelperContentSubSlot : MonoBehaviour
{
    [SerializeField] private UILabel _midDescription;
    [SerializeField] private UILabel _description;
    [SerializeField] private UILabel _progress;
    [SerializeField] private UIButton _buttonGoto;
    [SerializeField] private GameObject _objSingleBackground;
    [SerializeField] private GameObject _objMultiBackground;

    private AssistantMainInfo _mainInfo;
    private bool _onlyOne;
    private long _sortId;

    /// <summary>
    /// Looked up from config on every read, using the sort id given to SetData.
    /// </summary>
    public AssistantSortInfo SortInfo
    {
        get
        {
            var sortInfo = ConfigManager.inst.DB_AssistantSort.Get(_sortId);
            return sortInfo;
        }
    }

    public void SetData(AssistantMainInfo mainInfo, long sortId, bool onlyOne = false)
    {
        _mainInfo = mainInfo;
        _onlyOne = onlyOne;
        _sortId = sortId;
        // Subscribing before UpdateUI means later payload updates re-render this slot, and the
        // payload keeps a reference to it until ClearData runs.
        AddEventHandler();
        UpdateUI();
    }

    public void ClearData()
    {
        RemoveEventHandler();
    }

    public void OnGotoClick()
    {
        // Stored before Goto so the click cache already holds this slot's sort info when
        // navigation runs.
        TutorialHelperPayload.Instance.clickCacheData.sortInfo = SortInfo;
        TutorialHelperPayload.Instance.Goto(_mainInfo);
    }

    #region Private

    private void AddEventHandler()
    {
        // Removing first keeps a repeated SetData from subscribing the handler twice.
        TutorialHelperPayload.Instance.OnDataUpdated -= OnDataUpdated;
        TutorialHelperPayload.Instance.OnDataUpdated += OnDataUpdated;
    }

    private void RemoveEventHandler()
    {
        TutorialHelperPayload.Instance.OnDataUpdated -= OnDataUpdated;
    }

    private void OnDataUpdated()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (_mainInfo == null)
        {
            return;
        }

        _description.text = GetOverrideDescriptionText();
        _midDescription.text = string.Empty;

        long current = -1;
        long max = -1;
        TutorialHelperPayload.Instance.GetHelperProgress(_mainInfo.internalId, ref current, ref max);
        // This text must be set before the next line, because GetOverrideProgressText reads it.
        // For example, current 2 and max 5 give a red "(2/5)", while a max left at -1 gives "/-1)"
        // and then an empty result.
        _progress.text = string.Format(current < max ? "([fe3f3f]{0}[-]/{1})" : "[82fd3f]({0}/{1})[-]", current, max);
        _progress.text = GetOverrideProgressText();
        // Empty progress means the description is shown alone in the middle label.
        if (string.IsNullOrEmpty(_progress.text))
        {
            _midDescription.text = _description.text;
            _description.text = string.Empty;
        }

        NGUITools.SetActive(_objSingleBackground, _onlyOne);
        NGUITools.SetActive(_objMultiBackground, !_onlyOne);
    }

    private string GetOverrideDescriptionText()
    {
        if (_mainInfo == null)
        {
            return string.Empty;
        }

        var para = new Dictionary<string, string>();
        if (_mainInfo.gotoType == "iap")
        {
            long groupId = 0;
            // The group id from the payload selects the store package whose localized group name
            // fills parameter "0".
            TutorialHelperPayload.Instance.GetIapGroupId(_mainInfo.internalId, ref groupId);
            var package = IAPStorePackagePayload.Instance.GetPackageByGroupId(groupId);
            if (package != null)
            {
                para.Add("0", Utils.XLAT(package.group.name));
            }

            return I2.Loc.ScriptLocalization.GetWithPara(_mainInfo.locKey, para, true);
        }

        if (_mainInfo.formula == "idle_build_queue")
        {
            var queueCount = 0;
            // Each queue that is not full counts once, so the parameter is 0, 1 or 2.
            if (!BuildQueueManager.Instance.IsNormalQueueFull())
            {
                queueCount++;
            }

            if (!BuildQueueManager.Instance.IsAdditionQueueFull(0d))
            {
                queueCount++;
            }

            para.Add("0", queueCount.ToString());
            return I2.Loc.ScriptLocalization.GetWithPara(_mainInfo.locKey, para, true);
        }

        if (_mainInfo.formula == "idle_research_queue")
        {
            // queueCount ends as 1 when no research is running and 0 otherwise.
            var idle = ResearchManager.inst.CurrentResearch == null ? 0 : 1;
            var queueCount = 1 - idle;
            queueCount = Mathf.Max(queueCount, 0);
            para.Add("0", queueCount.ToString());
            return I2.Loc.ScriptLocalization.GetWithPara(_mainInfo.locKey, para, true);
        }

        return _mainInfo.LocName;
    }

    private string GetOverrideProgressText()
    {
        // A "/-1" in the text means max stayed at -1, so no progress is shown.
        if (_mainInfo == null || _progress.text.Contains("/-1"))
        {
            return string.Empty;
        }

        switch (_mainInfo.formula)
        {
            case "alliance_research_donate":
                // Players with no alliance id above zero see no progress text.
                if (PlayerData.inst.allianceId <= 0)
                {
                    return string.Empty;
                }

                return TutorialHelperPayload.Instance.IsAllianceDonateCooldown(_mainInfo.internalId)
                    ? Utils.XLAT("tutorial_helper_cool_down")
                    : Utils.XLAT("tutorial_helper_cool_down_finish");
            case "idle_build_queue":
                return string.Empty;
            case "idle_research_queue":
                return string.Empty;
        }

        return _progress.text;
    }

    #endregion
}
