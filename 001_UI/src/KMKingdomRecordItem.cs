/*
 * Fills one row of the kingdom quest log from a KingdomQuestLogData. It shows the time elapsed
 * since the entry's mtime, star icons and a description taken from the task config, a state label
 * with its color, and the ranking name. KMKingdomRecordMainView calls SetData whenever its scroll
 * view refreshes a row, so a field that SetData skips keeps the text from the last entry shown in
 * that row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;

public class KMKingdomRecordItem : MonoBehaviour
{
    public UILabel timeLabel;
    public List<GameObject> startObjList;
    public UILabel descLabel;
    public UILabel stateLabel;
    public UILabel nameLabel;

    /// <summary>
    /// The description comes from config only when the quest id resolves to task info; otherwise
    /// descLabel, and nameLabel when rankDataName is null, keep their earlier text.
    /// </summary>
    public void SetData(KingdomQuestLogData kingdomQuestLogData)
    {
        timeLabel.text = GetTimeStr(kingdomQuestLogData.mtime);
        KDActivityTaskInfo taskInfo = ConfigManager.inst.DB_KDActivityTask.GetData(kingdomQuestLogData.questId);
        if (taskInfo != null)
        {
            // The first Star objects are shown and the rest hidden. With 5 objects and Star 3,
            // indices 0 to 2 are on and 3 to 4 are off.
            for (int i = 0, len = startObjList.Count; i < len; i++)
            {
                NGUITools.SetActive(startObjList[i], i < taskInfo.Star);
            }
            descLabel.text = KMQuestManager.Instance.GetQuestDescription(taskInfo, false);
        }
        // A Publish entry overwrites the config description set just above, so this check must
        // stay after it.
        if (kingdomQuestLogData.state == UserKingdomQuestData.QuestState.Publish)
        {
            descLabel.text = Utils.XLAT("toast_randdom_request") + "+" + kingdomQuestLogData.questId;
        }
        SetStateTextAndColor(kingdomQuestLogData.state);

        if (kingdomQuestLogData.rankDataName != null)
        {
            nameLabel.text = kingdomQuestLogData.rankDataName.Name;
        }
    }

    /// <summary>
    /// Takes the difference between server now and mtime, and uses only its Days, Hours and Minutes
    /// parts. Any leftover whole second rounds the minutes up: 1 h 4 min 10 s gives days 0, hours
    /// 1, minutes 5.
    /// </summary>
    private string GetTimeStr(long mtime)
    {
        TimeSpan timeSpan = Utils.ServerTime2DateTime(NetServerTime.inst.ServerTimestamp) - Utils.ServerTime2DateTime(mtime);
        int minutes = timeSpan.Minutes;
        if (timeSpan.Seconds > 0)
        {
            minutes += 1;
        }
        return Utils.XLAT("event_alliance_tourney_receive_time", 0, timeSpan.Days, 1, timeSpan.Hours, 2, minutes);
    }

    /// <summary>
    /// Done and any unlisted state leave stateLabel's text and color unchanged.
    /// </summary>
    private void SetStateTextAndColor(DB.UserKingdomQuestData.QuestState state)
    {
        switch (state)
        {
            case UserKingdomQuestData.QuestState.Doing:
                stateLabel.text = Utils.XLAT("id_claimed");
                stateLabel.color = UnityEngine.Color.white;
                break;
            case UserKingdomQuestData.QuestState.Done:

                break;
            case UserKingdomQuestData.QuestState.Fail:
                stateLabel.text = Utils.XLAT("event_alliance_tourney_abandon_expire");
                stateLabel.color = UnityEngine.Color.red;
                break;
            case UserKingdomQuestData.QuestState.Abort:
                stateLabel.text = Utils.XLAT("event_alliance_tourney_abandon");
                stateLabel.color = UnityEngine.Color.red;
                break;
            case UserKingdomQuestData.QuestState.Commit:
                stateLabel.text = Utils.XLAT("id_already_completed");
                stateLabel.color = UnityEngine.Color.green;
                break;
            case UserKingdomQuestData.QuestState.Publish:
                stateLabel.text = Utils.XLAT("event_alliance_tourney_release");
                stateLabel.color = UnityEngine.Color.white;
                break;
            default:
                break;
        }
    }
}
