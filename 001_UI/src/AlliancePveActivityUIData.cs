/*
 * Adapts the alliance PvE activity data held by ActivityManager to the shared activity UI
 * properties: a fixed key, type, name and icon, a status line picked by comparing server time with
 * the data's show, start and close times, and a detail action that shows a closed toast or opens
 * the invasion dialog.
 */
using System.Collections.Generic;
using UI;
using I2.Loc;
using System;

public class AlliancePveActivityUIData : ActivityBaseUIData
{

	/// <summary>
	/// Reused for every status lookup, so it is cleared before refilling to avoid duplicate-key
	/// errors from Add.
	/// </summary>
	private Dictionary<string,string> param = new Dictionary<string, string>();
	public AlliancePveActivityUIData ():base()
	{
		Data = ActivityManager.Instance.alliancePveData;
	}

    protected AlliancePveActivityData AlliancePveData { get { return Data as AlliancePveActivityData; } }

    public override string EventKey { get { return "invasion"; } }


    public override ActivityType Type
    {
        get { return ActivityType.AlliancePVE; }
    }

    public override string ActivityState
    {
        get
        {
            // Bounds exclude the lower time and include the upper, so a timestamp exactly at
            // StartTime still falls in this not-open branch.
            if (NetServerTime.inst.ServerTimestamp > AlliancePveData.ShowTime && NetServerTime.inst.ServerTimestamp <= AlliancePveData.StartTime)
            {
                return Utils.XLAT("event_not_open_yet_name");
            }
            else if(NetServerTime.inst.ServerTimestamp > AlliancePveData.StartTime && NetServerTime.inst.ServerTimestamp <= AlliancePveData.CloseTime)
            {
                param.Clear();
                // Remaining chances under placeholder "0", for example MaxOpenTime 5 minus
                // CurrentOpenTime 2 gives "3".
                param.Add("0", (AlliancePveData.MaxOpenTime - AlliancePveData.CurrentOpenTime).ToString());
               return ScriptLocalization.GetWithPara("event_demon_invade_on_going_chance",param, true);
            }
            else
            {
                // Covers times before ShowTime and after CloseTime alike.
                return Utils.XLAT("event_not_open_yet_name");
            }
        }
    }

    public override string ActivityName
    {
        get { return Utils.XLAT("event_demon_invade_name"); }
    }

    public override long StartTime
    {
        // Reports OpenTime, while ActivityState measures its running window from StartTime.
        get { return AlliancePveData.OpenTime; }
    }

    public override long EndTime
    {
        get { return AlliancePveData.CloseTime; }
    }

    public override string IconPath
    {
        get { return "Texture/Events/icon_demon_invasion"; }
    }

    public override IconData GetNormalIconData()
    {
        IconData data = new IconData();
        data.image = "Texture/Events/icon_demon_invasion";
        data.contents = new string[2];
        data.contents[0] = Utils.XLAT("event_demon_invade_name");
        data.contents[1] = Utils.XLAT("event_demon_invade_description");

        data.Data = this;
        return data;
    }

    public override void DisplayActivityDetail()
    {
		if(DemonInvasionManager.Instance.IsClosed)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_event_closed_see_notice"));
            return;
        }
        UIManager.inst.OpenDlg("Activity/DemonInvasionMainDlg", null, true, true, true);
    }
}
