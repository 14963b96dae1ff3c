/*
 * Lists the gold box event, using ActivityManager's gold box data for times and status. On open,
 * GoldBoxManager flags decide whether the player goes to the intro popup or a server data request.
 */
using System;
using DB;
using UnityEngine;
using UI;

public class GoldBoxActivityUIData : ActivityBaseUIData
{
	public override ActivityType Type
	{
		get
		{
			return ActivityType.GoldBox;
		}
	}

	public override long StartTime
	{
		get
		{
			return ActivityManager.Instance.goldBoxActivityData.StartTime;
		}
	}

	public override long EndTime
	{
		get
		{
            return ActivityManager.Instance.goldBoxActivityData.EndTime;
		}
	}

	public override string EventKey
	{
		get
		{
			return "gold_box";
		}
	}

	public override string IconPath
	{
		get
		{
			return "Texture/Events/icon_gold_chest";
		}
	}

	public override string ActivityName
	{
		get
		{
			return Utils.XLAT("id_dragon_chest");
		}
	}

	public override string ActivityState
	{
		get
		{
			var data = ActivityManager.Instance.goldBoxActivityData as GoldBoxActivityData;

			// When isShow is false, the status shows the seconds left until showEndTime: with 3600
			// left, FormatTime receives 3600.
			if (data.isShow())
				return Utils.XLAT("event_end_name");
			else
				return Utils.XLAT("event_event_hero_crucible_title", 0, Utils.FormatTime((long)(ActivityManager.Instance.goldBoxActivityData.showEndTime - NetServerTime.inst.ServerTimestamp), true, false, true));
		}
	}

	public override bool HadRedPoint()
	{
		if (GoldBoxManager.Instance.IsHUDRed)
			return true;
		return base.HadRedPoint();
	}

	public override void DisplayActivityDetail()
	{
		var data = ActivityManager.Instance.goldBoxActivityData as GoldBoxActivityData;
		// Nothing happens unless the activity is open, meaning not empty, already started and with
		// the stronghold requirement met.
		if (data.IsOpen())
		{
			// The intro popup appears while isShow holds or on the first open; otherwise the
			// activity data is requested from the server.
			if (data.isShow() || GoldBoxManager.Instance.IsFirstOpen)
			{
				UIManager.inst.OpenPopup("GoldBox/GoldBoxIntroducePopup", null);
				GoldBoxManager.Instance.TraceClick("Activity_MainBtn", "Activity_Center", "IndroducePopup");
			}
			else
			{
				GoldBoxManager.Instance.SendRequestGetGoldBoxActivityData();
				GoldBoxManager.Instance.TraceClick("Activity_MainBtn", "Activity_Center", "GoldBoxMainDialog");
			}

			if (GoldBoxManager.Instance.IsHUDRed)
			{
				// For season 5 the key is 5_GoldBoxShowRed; it is set to 1 when the entry is
				// opened while the HUD red point is lit.
				string key = string.Format("{0}_GoldBoxShowRed", data.seasonId.ToString());
				PlayerPrefsEx.SetInt(key, 1);
			}
		}
	}
}
