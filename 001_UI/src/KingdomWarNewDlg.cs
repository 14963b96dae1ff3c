/*
 * Shows the kingdom war panel for the KingdomWarActivityData passed in its Parameter. OnOpen
 * builds one row per kingdom and picks the title and subtitle text from the fighting, in-war and
 * next-war state. It starts a per-second Process tick that refreshes the countdown, the reward and
 * rank buttons and the red tip. It also requests user score reward info and updates the red tip
 * when the info arrives. OnClose removes the tick and the score subscription, clears the spawned
 * rows and releases the banner texture.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;

public class KingdomWarNewDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public KingdomWarActivityData data;
    }

    public UILabel title;
    public UIGrid grid;
    public UIScrollView scroll;
    public KingdomItemRenderer itemPrefab;
    public UILabel timeLabel;
    public UITexture bg;

    public GameObject rewardBtn;
    public GameObject rankBtn;

    public GameObject redTip;
    public UILabel redCount;

    public UILabel rewardLabel;

    public UILabel subContentTitle3;
    public UILabel subTitle;
    public GameObject titleVfxNode;
    private KingdomWarActivityData _data;

    /// <summary>
    /// Seconds elapsed during the fight; it is subtracted from FightOverLeftTime so the countdown
    /// moves each tick without fresh data, and it is reset to 0 on every open.
    /// </summary>
    private long _counter = 0;

    /// <summary>
    /// Rows spawned by GetItem, kept so OnClose can clear each one.
    /// </summary>
    List<KingdomItemRenderer> _items = new List<KingdomItemRenderer>();
    /// <summary>
    /// Reused map for the "0" time placeholder, cleared before each fill.
    /// </summary>
    Dictionary<string, string> _keyParam = new Dictionary<string, string>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        Parameter param = orgParam as Parameter;
        _data = param.data;
        _counter = 0;
        BuilderFactory.Instance.HandyBuild(bg, "Texture/GUI_Textures/avalon_state_top_banner");

		title.text = I2.Loc.ScriptLocalization.Get("throne_invasion_title", true);

        UpdateUI();

        // Removing before adding leaves a single subscription even if OnOpen runs again without
        // OnClose.
        Oscillator.Instance.secondEvent -= Process;
        Oscillator.Instance.secondEvent += Process;


        // The handler is attached before the load request so OnUserScoreReady can receive its
        // result.
        WonderPayload.Instance.OnUserScoreReady += OnUserScoreReady;
        WonderPayload.Instance.LoadUserScoreRewardInfo();

        RefreshTime();


        if (_data != null && _data.IsFightingState)
        {
            subContentTitle3.text = Utils.XLAT("throne_invasion_continuous_time");
        }
        else
        {
            subContentTitle3.text = Utils.XLAT("id_uppercase_king");
        }


        if (_data != null && _data.IsFightingState)
        {
            subTitle.text = Utils.XLAT("throne_invasion_in_war");
        }
        else if (_data != null && !_data.IsInWar && NetServerTime.inst.ServerTimestamp < _data.NextWarTime)
        {
            subTitle.text = Utils.XLAT("throne_invasion_next_kingdom");
        }
        else
        {
            subTitle.text = Utils.XLAT("throne_invasion_last_result");
        }
        // The title effect shows only when the war is active and in its fighting state.
        NGUITools.SetActive(titleVfxNode, _data != null && _data.IsInWar && _data.IsFightingState);
    }
    private void UpdateUI()
    {
		System.Collections.Generic.List<KingdomWarActivityData.KingdomInfo> datas = _data.Datas;
		for (int i = 0; i < datas.Count; i++)
		{
			var info = datas [i];
			KingdomItemRenderer item = GetItem();
			item.SetData(info);
			_items.Add(item);
		}
		grid.Reposition();
		scroll.ResetPosition();
		RefreshEntrance();
	}

	private KingdomItemRenderer GetItem()
	{
		// Clones itemPrefab under the grid and activates the clone explicitly.
		var go = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
		var renderer = go.GetComponent<KingdomItemRenderer>();
		NGUITools.SetActive(go, true);
		return renderer;
	}

	private void RefreshTime()
	{
		long time = _data.RemainTime;
		// When the remaining time runs out, the tick unsubscribes and updates stop, but the label
		// is still written once with this value.
		if (time <= 0)
		{
			if (Oscillator.IsAvailable)
			{
				Oscillator.Instance.secondEvent -= Process;
			}
		}
		_keyParam.Clear();
		_keyParam.Add("0", Utils.FormatTime(time, true, false, true));
		if (_data.IsFightingState)
		{
			_keyParam.Clear();
            // The post-increment shows the full time first; for example, with FightOverLeftTime
            // 120, the call in OnOpen shows 120 and the next tick shows 119.
            _keyParam.Add("0", Utils.FormatTime(_data.FightOverLeftTime - _counter++, true, false, true));
			timeLabel.text = I2.Loc.ScriptLocalization.GetWithPara("throne_invasion_end_in", _keyParam, true);
		}
		else if (!_data.IsInWar && NetServerTime.inst.ServerTimestamp < _data.NextWarTime)
		{
			// Wraps the localized text in NGUI colour markup; the closing [-] ends the colour.
			timeLabel.text = string.Format("[FD8900]{0}[-]", I2.Loc.ScriptLocalization.GetWithPara("throne_invasion_next_start_in", _keyParam, true));
		}
		else
		{
			timeLabel.text = string.Format("[FD8900]{0}[-]", I2.Loc.ScriptLocalization.GetWithPara("throne_invasion_next_start_in", _keyParam, true));
		}
	}

	private void Process(int time)
	{
		RefreshTime();
		RefreshEntrance();
		RefreshRedTip();
	}

    private void RefreshEntrance()
    {
        // Reads ActivityManager's kingdomWarData, not the _data passed in, to decide whether the
        // reward and rank buttons show.
        if (ActivityManager.Instance.kingdomWarData.IsInWar)
        {
            rewardBtn.gameObject.SetActive(true);
            rewardLabel.text = Utils.XLAT("id_uppercase_individual_rewards");
            rankBtn.gameObject.SetActive(true);
        }
        else
        {
            rewardBtn.gameObject.SetActive(false);
            rankBtn.gameObject.SetActive(false);
        }
    }

    private void OnUserScoreReady()
    {
        UpdateRedTip();
    }

    private void RefreshRedTip()
    {
        UpdateRedTip();
    }

    public void OnRewardBtnClicked()
    {
        var param = new Alliance1v1ScoreRewardPopup.Parameter()
        {
            onUserScoreClaimed = OnUserScoreClaimedCallback,
            isWonderReward = true
        };
        UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1ScoreRewardPopup", param);
    }

    public void OnRankBtnClicked()
    {
        WonderWarRankBoardDlg.Parameter param = new WonderWarRankBoardDlg.Parameter();
        param.LeaderBoardType = WonderWarRankBoardDlg.LeaderBoardType.Wonder;
        UIManager.inst.OpenDlg("LeaderBoard/WonderWarRankBoardDlg", param);
    }

    private void OnUserScoreClaimedCallback()
    {
        UpdateRedTip();
    }

    void UpdateRedTip()
    {
        var count = WonderPayload.Instance.RedTipCount;
        redTip.SetActive(count > 0);
        // The push state is set from the same test as the red tip, so both turn on only when the
        // count is positive.
        WonderPayload.Instance.SetPushState(count > 0);
        redCount.text = count.ToString();
    }

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		if (Oscillator.IsAvailable)
		{
            Oscillator.Instance.secondEvent -= Process;
        }

        WonderPayload.Instance.OnUserScoreReady -= OnUserScoreReady;

		// Clears each row before the list is emptied so no row keeps its data after close.
		for (int i = 0; i < _items.Count; i++) {
			_items [i].Clear ();
		}
		BuilderFactory.Instance.Release (bg);

		_items.Clear ();
	}
}
