/*
 * Shows the Merlin Trials entry in the daily task panel only when the trials are open, the
 * stronghold meets the configured minimum level, and DailyTaskManager reports a claimable reward;
 * otherwise the object is hidden.
 */
using UnityEngine;
using UI;

public class DailyTaskMerlinTrials : MonoBehaviour
{
    public void Init()
    {
        SetData();
    }

    public void Dispose()
    {

    }

    private bool IsUnlocked
    {
        get
        {
            bool strongholdCondition = false;
            GameConfigInfo strongholdMinCondition = ConfigManager.inst.DB_GameConfig.GetData("merlin_trials_stronghold_level_min");
            // With no config entry there is no minimum, so the stronghold check passes.
            if (strongholdMinCondition == null || strongholdMinCondition.ValueInt <= PlayerData.inst.CityData.mStronghold.mLevel)
            {
                strongholdCondition = true;
            }

            return PlayerData.inst.MerlinTrialsOpen && strongholdCondition;
        }
    }

    private bool CanShowTask
    {
        get
        {
            return IsUnlocked && DailyTaskManager.Instance.IsMerlinTrialRewardClaimable;
        }
    }

    private void SetData()
    {
        if (CanShowTask)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the daily task popup first, then opens the trials dialog and records the click.
    /// </summary>
    public void OnGotoBtnClicked()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();

        UIManager.inst.OpenDlg("MerlinTrials/MelinTrialDlg", null, true, true, true);
        DailyTaskManager.Instance.TraceClick("MerlinTrials", 1, 1);
    }
}
