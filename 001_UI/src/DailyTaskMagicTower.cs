/*
 * Shows a Merlin Tower mine entry in the daily task popup when the manager reports the mine as
 * collectable. The entry's text depends on the tower level. Clicking the entry refreshes the tower
 * user info, and the callback then opens the tower dialog or shows a toast explaining why it
 * cannot open.
 */
using UnityEngine;
using DB;
using System.Collections.Generic;
using I2.Loc;

public class DailyTaskMagicTower : MonoBehaviour
 {
    public UILabel _taskState;
    public UISprite _taskImage;


    const string CAN_NOT_TELEPORT = "toast_tower_mine_unable_to_go";
    const string NOT_OPEN_TOAST = "toast_tower_stronghold_low";

    public void Init()
    {
        SetData();
    }

    public void Dispose()
    {
    }

    bool CanShowTask
    {
        get
        {
            return DailyTaskManager.Instance.IsMerlinTowerMineCollectable;
        }
    }

    /// <summary>
    /// True when the tower user data or its current main info is missing, or when the main info
    /// level is below 2.
    /// </summary>
    bool CanNotCollect
    {
        get
        {
            return MerlinTowerPayload.Instance.UserData == null
                || MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo == null
                || MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo.Level < 2;
        }
    }

    /// <summary>
    /// Visibility and text are set separately, so a hidden entry still gets its text.
    /// </summary>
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

        if (CanNotCollect)
        {
            _taskState.text = Utils.XLAT("tutorial_daily_deed_daily_can_gather");
        }
        else
        {
            _taskState.text = Utils.XLAT("tutorial_daily_deed_can_gather");
        }
    }

    public void OnGotoBtnClicked()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        MerlinTowerPayload.Instance.SendGetUserInfoRequest(OnUserInfoRequestCallback, true);
    }

    /// <summary>
    /// Runs whatever the request result. It opens the tower dialog only when the activity is on and
    /// the tower is open. When the activity is on but the tower is closed, it shows a toast with
    /// the opening level as parameter "0". When the activity is off, it shows a different toast.
    /// The click is recorded in every case.
    /// </summary>
    void OnUserInfoRequestCallback(bool ret, object data)
    {
        if (MerlinTowerPayload.Instance.IsActivityOn)
        {
            if (MerlinTowerPayload.Instance.TowerState == MerlinTowerState.Opened)
            {
                UI.UIManager.inst.OpenDlg("MerlinTower/MerlinTowerDlg", null, true, true, true);
            }
            else
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("0", MerlinTowerPayload.Instance.OpenLevel.ToString());
                string str = ScriptLocalization.GetWithPara(NOT_OPEN_TOAST, p, true);
                UI.UIManager.inst.toast.Show(str, null, 3.0f, false);
            }
        }
        else
        {
            UI.UIManager.inst.toast.Show(ScriptLocalization.Get(CAN_NOT_TELEPORT, true), null, 3.0f, false);
        }

        DailyTaskManager.Instance.TraceClick("MagicTower", 1, 1);
    }
}
