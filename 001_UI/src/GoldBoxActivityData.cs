/*
 * Decodes the gold box payload on top of the base fields. An optional op command updates the pause
 * flag and may request fresh config. When the activity becomes paused, any open gold box screens
 * are closed.
 */
using System.Collections;
using DB;
using UnityEngine;

public class GoldBoxActivityData : ActivityBaseData
{
	public long seasonId;
	public long showEndTime;
	public long cityLevel;
	public long itemId;
	public string op;

	public override void Decode(Hashtable source)
	{
		// Clear runs first, so every field starts from zero or null before this payload is read.
		Clear();
		base.Decode(source);
		if (source == null)
			return;

		DatabaseTools.UpdateData(source, "season_id", ref seasonId);
		DatabaseTools.UpdateData(source, "show_end_time", ref mEndTime);
		DatabaseTools.UpdateData(source, "end_time", ref showEndTime);
		DatabaseTools.UpdateData(source, "city_level", ref cityLevel);
		DatabaseTools.UpdateData(source, "item_id", ref itemId);
		if (source.ContainsKey("op"))
		{
			DatabaseTools.UpdateData(source, "op", ref op);
			// open and resume unpause and ask GoldBoxManager for config; pause and close set the
			// paused flag; any other op leaves the flag as it was.
			switch (op)
			{
				case "open":
					IsPaused = false;
					GoldBoxManager.Instance.SendRequestGetConfig();
					break;
				case "pause":
					IsPaused = true;
					break;
				case "resume":
					IsPaused = false;
					GoldBoxManager.Instance.SendRequestGetConfig();
					break;
				case "close":
					IsPaused = true;
					break;
				default:
					break;
			}

			if (IsPaused)
			{
				// When paused with the main or rank dialog open, all popups and the current dialog
				// close and the tutorial stops. If only the intro popup is open, popups close and
				// the tutorial stops.
				if (UI.UIManager.inst.IsDlgExist("GoldBox/GoldBoxMainDialog") || UI.UIManager.inst.IsDlgExist("GoldBox/GoldBoxScoreRankDialog"))
				{
					UI.UIManager.inst.CloseAllPopup();
					UI.UIManager.inst.CloseDlg();
					TutorialManager.Instance.Terminate();
				}
				else if (UI.UIManager.inst.IsPopupExist2("GoldBox/GoldBoxIntroducePopup"))
				{
					UI.UIManager.inst.CloseAllPopup();
					TutorialManager.Instance.Terminate();
				}
			}
		}
	}

	public override void Clear()
	{
		seasonId = 0L;
		showEndTime = 0L;
		cityLevel = 0L;
		itemId = 0L;
		op = null;
		base.Clear();
	}

	public bool isShow()
	{
		return showEndTime <= NetServerTime.inst.ServerTimestamp && EndTime > NetServerTime.inst.ServerTimestamp;
	}

	public bool IsLimit()
	{
		int highestBuildingLevelFor = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
		// After Clear, cityLevel is 0, so any stronghold level passes until a payload sets a
		// higher requirement.
		return highestBuildingLevelFor >= cityLevel;
	}

	public bool IsOpen()
	{
		return !IsEmpty() && IsStart() && IsLimit();
	}
}
