/*
 * Fills one jackpot ranking row with a winner's name, gold amount, portrait and time since the
 * win. SetData stores the entry and subscribes to the Oscillator secondEvent, so UpdateUI reruns
 * each tick and keeps the elapsed time current until ClearData unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class JackpotRankSlotRenderer : MonoBehaviour
{
	public UILabel player;

	public UILabel winGoldAmount;

	public UILabel winTime;

	public UITexture winnerHeadPortrait;

	public UISprite dividingLineSprite;

	/// <summary>
	/// Null means nothing has been set, and both update methods then do nothing.
	/// </summary>
	private JackpotRankInfo jackpotRankInfo;

	private bool showDividingLine;

	public void SetData(JackpotRankInfo jri, bool showDividingLine = true)
	{
		jackpotRankInfo = jri;
		this.showDividingLine = showDividingLine;
		AddEventHandler();
		UpdateUI();
		UpdateWinnerHeadInfo();
	}

	private void UpdateUI()
	{
		if (jackpotRankInfo != null)
		{
			// Builds text such as "K12 (ABC)Name": the kingdom prefix, then the alliance acronym
			// in parentheses if there is one, then the winner name.
			player.text = string.Empty;
			UILabel uILabel = player;
			uILabel.text = uILabel.text + "K" + jackpotRankInfo.winnerKingdom + " ";
			if (!string.IsNullOrEmpty(jackpotRankInfo.winnerAllianceAcronym))
			{
				UILabel uILabel2 = player;
				uILabel2.text = uILabel2.text + "(" + jackpotRankInfo.winnerAllianceAcronym + ")";
			}
			player.text += jackpotRankInfo.winner;
			winGoldAmount.text = Utils.FormatThousands(jackpotRankInfo.winGoldAmount.ToString());
			// Seconds between server time and the win; for example, 90061 gives 1 day, 1 hour (25
			// % 24) and 1 minute (61 s / 60).
			long elapsed = NetServerTime.inst.ServerTimestamp - jackpotRankInfo.winTime;
			long days = elapsed / 60 / 60 / 24;
			long hours = elapsed / 3600 % 24;
			long minutes = elapsed % 3600 / 60;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("d", (days <= 0) ? string.Empty : (days + Utils.XLAT("chat_time_day")));
			dictionary.Add("h", (hours <= 0) ? string.Empty : (hours + Utils.XLAT("chat_time_hour")));
			// Minutes are kept even when zero, while zero days or hours become empty strings, so a
			// win under a minute old still shows 0 minutes.
			dictionary.Add("m", (minutes >= 0) ? (minutes + Utils.XLAT("chat_time_min")) : string.Empty);
			winTime.text = I2.Loc.ScriptLocalization.GetWithPara("chat_time_display", dictionary, true);
			NGUITools.SetActive(dividingLineSprite.gameObject, showDividingLine);
		}
	}

	private void UpdateWinnerHeadInfo()
	{
		if (jackpotRankInfo != null)
		{
			// An empty portrait id falls back to "0" in the texture path.
			string s = (!string.IsNullOrEmpty(jackpotRankInfo.winnerPortrait)) ? jackpotRankInfo.winnerPortrait : "0";
			string texture_path = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + s;
			CustomIconLoader.Instance.requestCustomIcon(winnerHeadPortrait, texture_path, jackpotRankInfo.winnerImage, false);
			LordTitlePayload.Instance.ApplyUserAvator(winnerHeadPortrait, jackpotRankInfo.winnerLordTitleId, 1);
		}
	}

	public void ClearData()
	{
		RemoveEventHandler();
	}

	private void OnSecondEventHandler(int time)
	{
		UpdateUI();
	}

	private void AddEventHandler()
	{
		Oscillator.Instance.secondEvent += OnSecondEventHandler;
	}

	private void RemoveEventHandler()
	{
		// Unsubscribes only while Oscillator.IsAvailable is true.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecondEventHandler;
		}
	}
}
