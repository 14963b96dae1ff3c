/*
 * Shows a level's chest rewards in two rows, normal and upgraded, and lets the player claim them
 * or jump to the layer upgrade. OnShow loads the level config from the popup parameter, caches
 * both reward lists, binds the two UI lists to their row setters and subscribes to the manager's
 * claim event. OnHide removes that subscription and disposes the lists. Claiming only sends a
 * request to ExpeditionManager; its completion event then closes the popups and plays the reward
 * animation. UpdateState derives the labels and buttons from the layer state and the level state.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ExpeditionChestPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public long LevelID;
	}

	[SerializeField]
	private UIComponentList _normalRewardList;

	[SerializeField]
	private UIComponentList _upgradedRewardList;

	[SerializeField]
	private GameObject _mask;

	[SerializeField]
	private UILabel _labelUpgradeTip;

	[SerializeField]
	private UILabel _labelNormalState;

	[SerializeField]
	private UILabel _labelUpgradeState;

	[SerializeField]
	private UILabel _labelLevelTip;

	[SerializeField]
	private UILabel _labelBottomTip;

	[SerializeField]
	private UIButton _buttonUpgrade;

	[SerializeField]
	private GameObject _goUpgradeNotify;

	[SerializeField]
	private UIButton _buttonClaim;

	private ExpeditionMainInfo _levelInfo;

	private List<Reward.RewardsValuePair> _normalRewards;

	private List<Reward.RewardsValuePair> _upgradedRewards;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		// The parameter must be a Parameter carrying the level id. Both reward lists are assigned
		// only here, so they stay as loaded for the life of this popup.
		Parameter parameter = orgParam as Parameter;
		_levelInfo = ConfigManager.inst.DB_Expedition_Main.GetData(parameter.LevelID);
		_normalRewards = _levelInfo.BaseRewardInfo.Rewards.GetRewards();
		_upgradedRewards = _levelInfo.UpgradeRewardInfo.Rewards.GetRewards();
		// OnHide removes this subscription, so a hidden popup gets no claim results.
		ExpeditionManager.Instance.OnRequestClaimLevelReward += RequestClaimLevelRewardHandler;
		_normalRewardList.Initialize(SetNormalReward);
		_upgradedRewardList.Initialize(SetUpgradedReward);
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ExpeditionManager.Instance.OnRequestClaimLevelReward -= RequestClaimLevelRewardHandler;
		_normalRewardList.Dispose();
		_upgradedRewardList.Dispose();
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public void OnClaimClicked()
	{
		ExpeditionManager.Instance.RequestClaimLevelReward(_levelInfo.internalId);
	}

	public void OnUpgradeClicked()
	{
		UIManager.inst.CloseAllPopup();
		ExpeditionMainDialog dlg = UIManager.inst.GetDlg<ExpeditionMainDialog>("Expedition/ExpeditionMainDialog");
		dlg.FocusUpgrade();
	}

	private void RequestClaimLevelRewardHandler()
	{
		// The claim request has finished at this point. Normal rewards always animate, and
		// upgraded rewards are added only if the layer is Upgraded at this moment. For example, 3
		// normal and 2 upgraded rewards give a 5-item animation.
		UIManager.inst.CloseAllPopup();
		DB.ExpeditionData.LayerState layerState = ExpeditionManager.Instance.GetLayerState(_levelInfo.LayerID);
		List<Reward.RewardsValuePair> list = new List<Reward.RewardsValuePair>();
		list.AddRange(_normalRewards);
		if (layerState == DB.ExpeditionData.LayerState.Upgraded)
		{
			list.AddRange(_upgradedRewards);
		}
		RewardsCollectionAnimator.Instance.CollectReward(list);
	}

	private void UpdateUI()
	{
		UpdateRewards();
		UpdateState();
	}

	private void UpdateRewards()
	{
		// The row counts drive the two lists, which fill rows through the setters below by index
		// into the cached reward lists.
		_normalRewardList.SetData(_normalRewards.Count);
		_upgradedRewardList.SetData(_upgradedRewards.Count);
	}

	private void UpdateState()
	{
		DB.ExpeditionData.LayerState chestState = ExpeditionManager.Instance.GetLayerState(_levelInfo.LayerID);
		DB.ExpeditionData.LevelState levelState = ExpeditionManager.Instance.GetLevelState(_levelInfo.internalId);
		// While the layer is not upgraded, the mask covers the upgraded row and the upgrade button
		// is offered. Once the layer is upgraded, the upgraded row shows claimed only after the
		// level is claimed.
		if (chestState == DB.ExpeditionData.LayerState.NotUpgraded)
		{
			_mask.SetActive(true);
			_buttonUpgrade.gameObject.SetActive(true);
			_labelUpgradeTip.text = Utils.XLAT("event_hero_crucible_chest_description_3");
			_labelUpgradeState.text = string.Empty;
		}
		else
		{
			_mask.SetActive(false);
			_buttonUpgrade.gameObject.SetActive(false);
			_labelUpgradeTip.text = Utils.XLAT("event_hero_crucible_chest_description_2");
			if (levelState == DB.ExpeditionData.LevelState.Claimed)
			{
				_labelUpgradeState.text = Utils.XLAT("id_claimed");
			}
			else
			{
				_labelUpgradeState.text = string.Empty;
			}
		}
		// The claim button is hidden once the level is claimed, enabled when it is passed, and
		// otherwise shown disabled with the not-passed tip. After claiming, the bottom tip says
		// whether only common rewards or all rewards were collected, depending on the layer state.
		if (levelState == DB.ExpeditionData.LevelState.Claimed)
		{
			_buttonClaim.gameObject.SetActive(false);
			_buttonClaim.isEnabled = false;
			_labelNormalState.text = Utils.XLAT("id_claimed");
			_labelLevelTip.text = string.Empty;
			_labelBottomTip.gameObject.SetActive(true);
			if (chestState == DB.ExpeditionData.LayerState.NotUpgraded)
			{
				_labelBottomTip.text = Utils.XLAT("event_hero_crucible_chest_common_rewards_collected");
			}
			else
			{
				_labelBottomTip.text = Utils.XLAT("event_hero_crucible_chest_all_rewards_collected");
			}
		}
		else if (levelState == DB.ExpeditionData.LevelState.Passed)
		{
			_buttonClaim.gameObject.SetActive(true);
			_buttonClaim.isEnabled = true;
			_labelNormalState.text = string.Empty;
			_labelLevelTip.text = string.Empty;
			_labelBottomTip.gameObject.SetActive(false);
		}
		else
		{
			_buttonClaim.gameObject.SetActive(true);
			_buttonClaim.isEnabled = false;
			_labelNormalState.text = string.Empty;
			_labelLevelTip.text = Utils.XLAT("event_hero_crucible_stage_not_pass");
			_labelBottomTip.gameObject.SetActive(false);
		}
		// The upgrade notify marker follows the manager's upgrade check for this layer.
		bool flag = ExpeditionManager.Instance.CheckCanUpgrade(_levelInfo.LayerID);
		_goUpgradeNotify.SetActive(flag);
	}

	private void SetNormalReward(int index, GameObject go)
	{
		SimpleItemIcon component = go.GetComponent<SimpleItemIcon>();
		Reward.RewardsValuePair rewardsValuePair = _normalRewards[index];
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(rewardsValuePair.internalID);
		component.SetData(item, rewardsValuePair.value);
	}

	private void SetUpgradedReward(int index, GameObject go)
	{
		SimpleItemIcon component = go.GetComponent<SimpleItemIcon>();
		Reward.RewardsValuePair rewardsValuePair = _upgradedRewards[index];
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(rewardsValuePair.internalID);
		component.SetData(item, rewardsValuePair.value);
	}
}
