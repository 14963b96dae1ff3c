/*
 * Shows a shortcut to hero recruitment in the daily task popup only while free recruit attempts
 * remain.
 */
using UnityEngine;
using UI;
using DB;


public class DailyTaskMagicMatrix : MonoBehaviour {
    public UnityEngine.Transform HeroRecruitTrans;

    public void Init()
    {
        if (DailyTaskManager.Instance.HasHeroRecruitFreeTimes)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        
        SetData();
    }

    public void Dispose()
    {
    }

    private void SetData()
    {

    }

    public void OnGotoBtnClicked()
    {
        // The availability is checked again at click time because it may have changed since Init.
        if (DailyTaskManager.Instance.HasHeroRecruitFreeTimes)
        {
            DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
            UIManager.inst.OpenDlg("HeroCard/HeroRecruitDlg", null, true, true, true);
            DailyTaskManager.Instance.TraceClick("MagicMatrix", 1, 1);
        }
    }
    
}
