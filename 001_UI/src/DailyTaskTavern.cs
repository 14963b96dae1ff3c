/*
 * Shows the tavern daily-task entries: daily reward, prophet roulette, crystal ball and marksman.
 * Each entry is visible only while DailyTaskManager reports it available. The whole panel hides
 * itself when none are. Each button closes the daily-task popup, opens its scene and records a
 * tracking click.
 */
using UnityEngine;

public class DailyTaskTavern : MonoBehaviour 
{
    public GameObject m_dailyRewardObj;
    public GameObject m_ProphetObj;
    public GameObject m_CrystalBallObj;
    public GameObject m_ShooterObj;

    public UITable m_uitable;

    public void Init()
    {
        SetData();
    }
    public void Dispose()
    {

    }
    /// <summary>
    /// hasReward becomes true if any one of the four checks passes. It decides whether the panel
    /// stays visible after all four entries are set.
    /// </summary>
    private void SetData()
    {
        bool hasReward = false;
        if(DailyTaskManager.Instance.IsGetDailyGift())
        {
            m_dailyRewardObj.SetActive(true);
            hasReward = true;
        }
        else
        {
            m_dailyRewardObj.SetActive(false);
        }

        if(DailyTaskManager.Instance.IsFreeSpinRoulette())
        {
            m_ProphetObj.gameObject.SetActive(true);
            hasReward = true;
        }
        else
        {
            m_ProphetObj.gameObject.SetActive(false);
        }
        if(DailyTaskManager.Instance.IsCrystalBall())
        {
            m_CrystalBallObj.SetActive(true);
            hasReward = true;
        }
        else
        {
            m_CrystalBallObj.SetActive(false);
        }
        if(DailyTaskManager.Instance.IsCanMarksmanOpen())
        {
            m_ShooterObj.gameObject.SetActive(true);
            hasReward = true;
        }
        else
        {
            m_ShooterObj.gameObject.SetActive(false);
        }

        if(!hasReward)
            this.gameObject.SetActive(false);

        // UITable acts on repositionNow during a later update, so the callback set just after
        // still catches this pass and tells the dialog to refresh its layout.
        m_uitable.repositionNow = true;
        m_uitable.onReposition = () => {
            DailyTaskManager.Instance.DlgRefreshPositionEvent();
        };
    }
    /// <summary>
    /// The popup closes at once, but the activities popup opens only after the server confirms the
    /// daily quest refresh.
    /// </summary>
    public void OnDailyRewardBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        RequestManager.inst.SendRequest("Quest:refreshDailyQuest", null, (result, ret) => {
            if (result) {
                UI.UIManager.inst.OpenPopup("DailyActivy/DailyActiviesPopup", null);
            }
        }, true);
        DailyTaskManager.Instance.TraceClick("Tavern", 1, 1);
    }
    public void OnProphetBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        CasinoFunHelper.Instance.ShowFirstCasinoScene();
        DailyTaskManager.Instance.TraceClick("Tavern", 2, 1);
    }
    public void OnCrystalBallBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        CasinoFunHelper.Instance.ShowJackpotScene();
        DailyTaskManager.Instance.TraceClick("Tavern", 3, 1);
    }
    public void OnShooterBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        MarksmanPayload.Instance.ShowFirstMarksmanScene();
        DailyTaskManager.Instance.TraceClick("Tavern", 4, 1);
    }
}
