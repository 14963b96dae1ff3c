/*
 * Drives the kingdom quest entry from kingdomQuestData. The status text follows the activity state
 * code, and the red point combines the base, stored-notify and quest-state checks. Opening the
 * entry routes to a forecast, main or final dialog depending on start time and state.
 */
using System;
using DB;
using UnityEngine;
using UI;

/// <summary>
/// 王国动员数据
/// </summary>
public class KingdomQuestActivityUIData : ActivityBaseUIData
{
	public override ActivityType Type { get { return ActivityType.KingdomQuest; } }

	public override long StartTime
	{
		get { return ActivityManager.Instance.kingdomQuestData.StartTime; }
	}
	public override long EndTime
	{
		get { return ActivityManager.Instance.kingdomQuestData.EndTime; }
	}
	public override string EventKey { get { return "kingdom_quest"; } }
    public override string ActivityName
	{
		get
		{
            return Utils.XLAT("event_alliance_tourney_title");
		}
	}

	public override string IconPath
	{
		get
		{
			return "Texture/Events/icon_kingdom_quest";
		}
	}

	public override string ActivityState
	{
		get
		{
            KingdomQuestActivityData data = ActivityManager.Instance.kingdomQuestData;
			switch (data.State)
            {
                case KingdomQuestActivityData.ACTIVITY_NONE:
                    // Gives the seconds until start. More than 86400, one day, shows not open;
                    // less shows a countdown, so 3600 seconds left gives a one hour countdown.
                    long availableTime = data.StartTime - NetServerTime.inst.ServerTimestamp;
                    if (availableTime > 86400)
                    {
                        return Utils.XLAT("id_event_not_open");
                    }
                    else
                    {
                        string time = Utils.FormatTime(availableTime, false, false, true);
                        return Utils.XLAT("event_alliance_tourney_chance_available", "0", time);
                    }
				case KingdomQuestActivityData.ACTIVITY_RUNNING:
					return Utils.XLAT("id_event_opening");
				case KingdomQuestActivityData.ACTIVITY_SHOW:
					return Utils.XLAT("event_Alliance_Tourney_end");
                default:
                    break;
			}
			// Any state code other than the three constants yields an empty status.
			return string.Empty;
		}
	}

    public override bool HadRedPoint()
    {
        if (base.HadRedPoint())
        {
            return true;
        }

        KingdomQuestActivityData data = ActivityManager.Instance.kingdomQuestData;
        // CheckStateNotify pairs with the SetStateNotify calls in DisplayActivityDetail, which
        // pass the same state and start time when a dialog is opened.
        if (KMQuestManager.Instance.CheckStateNotify(data.State, data.StartTime))
        {
            return true;
        }

        bool hasRedPoint = base.HadRedPoint();
        // While running, the quest states None, Done, Fail, Abort and Commit each light the red
        // point; any other quest state relies on the base result.
        if(data.State == KingdomQuestActivityData.ACTIVITY_RUNNING)
        {
            hasRedPoint |= data.QuestState == UserKingdomQuestData.QuestState.None;
            hasRedPoint |= data.QuestState == UserKingdomQuestData.QuestState.Done;
            hasRedPoint |= data.QuestState == UserKingdomQuestData.QuestState.Fail;
            hasRedPoint |= data.QuestState == UserKingdomQuestData.QuestState.Abort;
            hasRedPoint |= data.QuestState == UserKingdomQuestData.QuestState.Commit;
        }

        return hasRedPoint;
    }

    public override void DisplayActivityDetail()
    {
        KingdomQuestActivityData data = ActivityManager.Instance.kingdomQuestData;
        if (data.IsStart())
        {
            // Once the activity has started, a player without an alliance, or whose world change
            // time is at or after the start, gets a three second toast instead of a dialog.
            if(PlayerData.inst.allianceId == 0)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_participate"), null, 3, false);
            }
            else if(PlayerData.inst.userData.ChangeWorldTime >= data.StartTime)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_no_join"), null, 3, false);
            }
            else
            {
                // A started activity that is in neither the running nor the show state opens
                // nothing.
                if (data.IsRunning)
                {
                    KMQuestManager.Instance.SetStateNotify(data.State, data.StartTime);
                    UIManager.inst.OpenDlg("KingdomMobilization/KMQuestMainDialog", null, true, true);
                }
                else if (data.IsShow)
                {
                    KMQuestManager.Instance.SetStateNotify(data.State, data.StartTime);
                    UIManager.inst.OpenDlg("KingdomMobilization/KMActivityFinalDlg", null, true, true);
                }
            }
        }
        else
        {
            // Before the start time, the forecast dialog opens whether or not the player has an
            // alliance.
            KMQuestManager.Instance.SetStateNotify(data.State, data.StartTime);
            UIManager.inst.OpenDlg("KingdomMobilization/KMForecastDialog", null, true, true);
        }
    }
}
