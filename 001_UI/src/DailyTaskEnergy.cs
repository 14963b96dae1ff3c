/*
 * Shows rows for stamina and endurance in the daily task popup. A row appears only when its
 * current amount has reached its threshold, and the table is then laid out again. Clicking a row
 * closes the popup and goes to where that resource is spent.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class DailyTaskEnergy : MonoBehaviour {

    public UILabel m_physicalPower;
    public UILabel m_endurance;
    public GameObject m_physicalPowerObj;
    public GameObject m_enduranceObj;
    public UITable m_uitable;
    public void Init()
    {

    }

    public void Dispose()
    {

    }


    /// <summary>
    /// Expects at least four entries: stamina amount and threshold at indexes 0 and 1, endurance
    /// amount and threshold at indexes 2 and 3. For example, [50, 20, 5, 10] shows only the stamina
    /// row. After the rows change, the table lays itself out again and then tells the manager to
    /// reposition the dialog.
    /// </summary>
    public void SetData(List<int> numlist)
    {
        if(numlist[0] >= numlist[1])
        {
            m_physicalPowerObj.SetActive(true);
            m_physicalPower.text = Utils.XLAT("tutorial_daily_deed_stamina_amount", "0", numlist[0], "1", numlist[1]);
        }
        else
        {
            m_physicalPowerObj.SetActive(false);
        }
        if(numlist[2] >= numlist[3])
        {
            m_enduranceObj.SetActive(true);
            m_endurance.text = Utils.XLAT("tutorial_daily_deed_stamina_amount", "0", numlist[2], "1", numlist[3]);
        }
        else
        {
            m_enduranceObj.SetActive(false);
        }

        m_uitable.repositionNow = true;
        m_uitable.onReposition = () => {
            DailyTaskManager.Instance.DlgRefreshPositionEvent();
        };
    }

    public void OnPhysicalPowerBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        // Opens the kingdom map and puts a hint on the quick search button.
        UIManager.inst.publicHUD.OnKingdomMapBtnPressed();
        LinkerHub.Instance.MountHint(UIManager.inst.publicHUD.mQuickSearchButton.transform, 0, "{'hideScale':0.25}");

        DailyTaskManager.Instance.TraceClick("Energy", 1, 1);
    }

    public void OnEnduranceBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        DragonKnightUtils.ShowDungeonScene(DungeonLeaveType.None, false);

        DailyTaskManager.Instance.TraceClick("Energy", 2, 1);
    }
}
