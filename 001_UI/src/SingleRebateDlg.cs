/*
 * Shows the single-rebate tiers as a scrolling list with claim buttons and a countdown to the
 * activity end. OnOpen calls SyncServerData, subscribes to the claim response, the per-second tick
 * and purchase success, builds the list, then paints the countdown once. A claim click stores the
 * row index, claimable times and tier id before calling Claim. The response handler reads those
 * stored values to show the reward effect and refresh that row. OnClose unsubscribes and releases
 * the generated rows.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using System;

public class SingleRebateDlg : Dialog
{
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UITable _table;
	[SerializeField]
	private GameObject _itemPrefab;
	[SerializeField]
	private UILabel _labelTips;

	private TemplateAutoGenerator _autoGenerator;

	/// <summary>
	/// Written by OnClaimClicked and read by OnClaimCallback, so they carry the last clicked tier
	/// across to the server reply.
	/// </summary>
	private int _index;
	private long _curCanClaimTimes;
	private long _curClaimId;

	public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);
		var mgr = SingleRebateManager.Instance;
		mgr.SyncServerData ();
		AddEventHandler ();
		UpdateUI ();
		// Fills the countdown right away instead of leaving it blank until the first tick.
		OnSecond (0);
	}
	
	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
		RemoveEventHandler ();
		// Removes the generated rows and the OnClaimClicked hook so a later UpdateUI starts from
		// an empty list.
		ClearData ();
	}

	private void ClearData()
	{
		if (_autoGenerator != null) 
		{
			_autoGenerator.Clear ();
			_autoGenerator.RemoveEvent ("OnClaimClicked");
		}
	}

	private void AddEventHandler ()
	{
		MessageHub.inst.GetPortByAction ("IapSingleRebate:receive").AddEvent (OnClaimCallback);
		Oscillator.Instance.secondEvent += OnSecond;
		IAPStorePackagePayload.Instance.OnPurchaseSucceed += OnPurchaseSucceed;

	}
	
	private void RemoveEventHandler ()
	{
		MessageHub.inst.GetPortByAction ("IapSingleRebate:receive").RemoveEvent (OnClaimCallback);
		Oscillator.Instance.secondEvent -= OnSecond;
		IAPStorePackagePayload.Instance.OnPurchaseSucceed -= OnPurchaseSucceed;
	}
	
	private void OnPurchaseSucceed(object data)
	{
		// A successful purchase can change claimable counts, so data is synced again.
		SingleRebateManager.Instance.SyncServerData();
	}

	private void OnSecond (int time)
	{
		var mgr = SingleRebateManager.Instance;
		long endTime = mgr.EndTime;
		long remainTime = endTime - NetServerTime.inst.ServerTimestamp;
		_labelTips.text = Utils.XLAT ("event_top_up_count_down", "0", Utils.FormatTime (remainTime, true, false, true));
	}

	void OnClaimCallback (object data)
	{
		var mgr = SingleRebateManager.Instance;
		SingleRebateManager.ActivityConfigData configData = mgr.GetConfigDataById(_curClaimId);
		if(configData != null){
			var rewardList = configData.RewardList;	
			List<Item2RewardInfo.Data> list = new List<Item2RewardInfo.Data>();
			for (int i = 0; i < rewardList.Count; i++)
			{
				Item2RewardInfo.Data item = new Item2RewardInfo.Data();
				item.itemid = rewardList[i].Key;
				// Each reward is scaled by the claimable times stored at click time, e.g. a reward
				// of 10 with 3 claimable times shows 30.
				item.count = rewardList[i].Value * _curCanClaimTimes;
				list.Add(item);
			}
			DicePayload.Instance.ShowCollectEffect(list);
		}

		// The row is refreshed even when the tier config is not found.
		var slot = _autoGenerator.GetSlotByIndex (_index);
		if (slot) {
			(slot as SingleRebateSlot).RefreshUI();
		}
	}

	private void UpdateUI ()
	{
		// Drops any list left from a previous build before making a new generator.
		ClearData ();
		var mgr = SingleRebateManager.Instance;
		List<SingleRebateManager.ActivityConfigData> configDataList = mgr.ConfigDataList;
		// Tiers with TotalTimes of zero or less are removed, then the rest are ordered by
		// ascending PaymentLevel, e.g. 30, 5, 10 becomes 5, 10, 30.
		configDataList.RemoveAll(x=>x.TotalTimes <= 0);
		configDataList.Sort((SingleRebateManager.ActivityConfigData a, SingleRebateManager.ActivityConfigData b) => a.PaymentLevel.CompareTo(b.PaymentLevel));
		_autoGenerator = new TemplateAutoGenerator (_scrollView, _table, _itemPrefab, null);
		_autoGenerator.Set (configDataList);
		_autoGenerator.AddEvent ("OnClaimClicked", OnClaimClicked);
	}
	
	private void OnClaimClicked (int index, object data)
	{
		// Rows pass their data as object; anything that is not an ActivityConfigData is ignored.
		SingleRebateManager.ActivityConfigData configData = data as SingleRebateManager.ActivityConfigData;
		if(configData != null){
			_index = index;
			_curCanClaimTimes = configData.CurCanClaimTimes;
			_curClaimId = configData.InternalId;
			SingleRebateManager.Instance.Claim (configData.InternalId);
		}
	}
}
