/*
 * Shows the strength-prove activity dialog: a countdown to the activity's end, a header from the
 * activity's basics record, and a scrolling list of its stages. OnOpen subscribes to the
 * per-second tick and three message ports, then fills everything in; OnClose unsubscribes and
 * clears the list. A claim goes in two steps. The list item's click stores that stage in
 * _proveInfo and sends a request naming the stage. The reply on the same port then plays a collect
 * effect for the rewards of whatever stage _proveInfo holds at that moment. A close or pause
 * message from the activity closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DB;
using UI;

public class StrengthProveDlg : Dialog {
    [SerializeField] private UIScrollView _scrollView = null;
    [SerializeField] private UIGrid _grid = null;
    [SerializeField] private GameObject _itemPrefab = null;

    [SerializeField] private UILabel _labelTitle = null;
    [SerializeField] private UILabel _labelSubtitle = null;
    [SerializeField] private UILabel _labelDescription = null;
    [SerializeField] private UITexture _textureIcon = null;

    private TemplateAutoGenerator _autoGenerator = null;

    private PowerActivityParticularInfo _proveInfo = null;
	
	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
        AddEventHandler();
        // The tick handler is called once by hand so the countdown appears straight away instead
        // of after the first second; the argument is ignored.
        this.OnSecond(0);

		UpdateUI();
        UpdateMainUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
        RemoveEventHandler();
        // ClearData does nothing when no generator was ever built.
        ClearData();
    }

    private void ClearData()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
            _autoGenerator.RemoveEvent("OnClaimClicked");
        }
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
        // This one port both sends the claim request and delivers its reply to OnClaimCallback,
        // while closing and pausing share one handler.
        MessageHub.inst.GetPortByAction("StrengthProve:receiveRewards").AddEvent(OnClaimCallback);
        MessageHub.inst.GetPortByAction("strength_prove_close_activity").AddEvent(OnActivityClose);
        MessageHub.inst.GetPortByAction("strength_prove_pause_activity").AddEvent(OnActivityClose);
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
        MessageHub.inst.GetPortByAction("StrengthProve:receiveRewards").RemoveEvent(OnClaimCallback);
        MessageHub.inst.GetPortByAction("strength_prove_close_activity").RemoveEvent(OnActivityClose);
        MessageHub.inst.GetPortByAction("strength_prove_pause_activity").RemoveEvent(OnActivityClose);
    }

    private void OnClaimCallback(object data)
    {
        // Each reward of the stored stage is turned into an item id and count for the collect
        // effect.
        if (_proveInfo != null && _proveInfo.Rewards != null)
        {
            List<Reward.RewardsValuePair> rewards = _proveInfo.Rewards.GetRewards();
            List<Item2RewardInfo.Data> data1 = new List<Item2RewardInfo.Data>();
            for (int i = 0; i < rewards.Count; i++)
            {
                var dataTem = new Item2RewardInfo.Data
                {
                    itemid = rewards[i].internalID,
                    count = rewards[i].value
                };
                data1.Add(dataTem);
            }
            DicePayload.Instance.ShowCollectEffect(data1);
        }
    }

    private void OnActivityClose(object data)
    {
        UIManager.inst.CloseDlg();
    }

    private void OnSecond(int time)
    {
        // The remaining time is the end time minus server time, in the units of those timestamps;
        // an end time of 1000 at server time 400 shows 600 formatted as a time.
        var diffTime = ActivityManager.Instance.strengthProveData.EndTime - NetServerTime.inst.ServerTimestamp;
        _labelSubtitle.text = Utils.XLAT("event_prove_strength_count_down", "0", Utils.FormatTime(diffTime, true));
    }

    private void OnClaimClicked(int index, object data)
    {
        _proveInfo = data as PowerActivityParticularInfo;
        if (_proveInfo != null)
        {
            Hashtable postData = new Hashtable();
            // The server is sent the stage number, not the list position, because the list has
            // been reordered by the sort.
            postData.Add("stage_index", _proveInfo.stage);
            MessageHub.inst.GetPortByAction("StrengthProve:receiveRewards").SendRequest(postData, null, true);
        }
    }

    private void UpdateUI()
    {
        List<PowerActivityParticularInfo> powerActivityParticularInfos = ConfigManager.inst.DB_PowerActivityParticular.GetInfoListByGroupId(StrengthProveManager.Instance.CurGroupId);
        if (powerActivityParticularInfos != null)
        {
            // sort
            powerActivityParticularInfos.Sort((PowerActivityParticularInfo x, PowerActivityParticularInfo y) =>
            {
                // Claimed items are placed at the bottom of the list in ascending order.
                bool xClaimed = StrengthProveManager.Instance.IsStageRewardClaim(x.stage);
                bool yClaimed = StrengthProveManager.Instance.IsStageRewardClaim(y.stage);
                if (xClaimed != yClaimed)
                {
                    // false sorts before true, so an unclaimed stage comes ahead of a claimed one.
                    return xClaimed.CompareTo(yClaimed);
                }
                else
                {
                    return x.stage.CompareTo(y.stage);
                }
            });
        }

        // A new generator is built each time; the sorted order is the order shown on screen.
        _autoGenerator = new TemplateAutoGenerator(
            _scrollView, 
            _grid, 
            _itemPrefab);
        _autoGenerator.Set(powerActivityParticularInfos);
        // The handler is registered under a name, and ClearData removes it using that same name.
        _autoGenerator.AddEvent("OnClaimClicked", OnClaimClicked);
    }

    private void UpdateMainUI()
    {
        // The header reads the same group id as the stage list, so both describe the current
        // activity.
        var activityInfo = ConfigManager.inst.DB_PowerActivityBasics.GetData(StrengthProveManager.Instance.CurGroupId);
        if (activityInfo != null)
        {
            _labelTitle.text = activityInfo.ActivityName;
            _labelDescription.text = activityInfo.ActivityDescription;
            BuilderFactory.Instance.HandyBuild(_textureIcon, activityInfo.PublicityArtPath, null, true, true, string.Empty);
        }
    }
}
