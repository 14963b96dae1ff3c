/*
 * Controls the alliance entry of the daily task list. Init hides the entry when the player has
 * joined an alliance but has nothing to donate, and SetData picks the label text based on whether
 * alliance data exists. The goto button closes the daily task popup first. It then opens the
 * alliance join dialog or the alliance tech dialog and records which branch was taken.
 */
using UI;
using UnityEngine;


    public class DailyTaskAllianceTask : MonoBehaviour
    {
        public UISprite _taskImage;
        public UILabel _taskState;
        
        private bool CanNotShow
        {
            get
            {
                // True only when both conditions hold: the player is in an alliance and no
                // donation is available.
                return DailyTaskManager.Instance.JoinedAlliance && !DailyTaskManager.Instance.CanAllianceDonate;
            }
        }

        public void Init()
        {
            if (this.CanNotShow)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
            }

            // SetData runs even when the entry was just hidden, so the label is already correct if
            // it is shown later.
            this.SetData();
        }

        public void Dispose()
        {
            
        }

        private void SetData()
        {
            // The text depends on PlayerData.inst.allianceData, not on DailyTaskManager's
            // JoinedAlliance flag.
            if (null == PlayerData.inst.allianceData)
            {
                this._taskState.text = Utils.XLAT("tutorial_daily_deed_not_join_alliance");
            }
            else
            {
                this._taskState.text = Utils.XLAT("tutorial_daily_deed_donation");
            }
        }

        public void OnGotoBtnClicked()
        {
            DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
            // When the player has joined but cannot donate, no dialog opens; the popup is still
            // closed.
            if (!DailyTaskManager.Instance.JoinedAlliance)
            {
                UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg", null, true, true, true);
                DailyTaskManager.Instance.TraceClick("AllianceTask", 1, 1);
            }
            else if (DailyTaskManager.Instance.CanAllianceDonate)
            {
                UIManager.inst.OpenDlg("Alliance/AllianceTechDlg", null, true, true, true);
                DailyTaskManager.Instance.TraceClick("AllianceTask", 1, 2);
            }
        }
    }
