/*
 * Popup that lists one chest's rewards and lets the player claim it. OnShow reads the Parameter,
 * caches the reward list and the chest state once, and registers SetReward to fill each row.
 * UpdateUI then sets the row count and the claim button. OnClaim closes the popup, requests the
 * stage claim, and plays the reward animation on success.
 */
using IxneLix.BlackFriday;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class KRRewardsPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public ActivitySevenDayQuestChest Info;
	}

	// Editor fields
	[SerializeField] private UIComponentList _rewardComponentList;
	[SerializeField] private UIButton _buttonClaim;
	[SerializeField] private UILabel _labelButton;

	// Run time data.
	private ActivitySevenDayQuestChest _info;
	private List<Reward.RewardsValuePair> _rewards;
	private KRChestState _chestState;

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);

		// The caller must pass a Parameter. The chest state is read only here, so it does not
		// change while the popup stays open.
		Parameter param = orgParam as Parameter;
		_info = param.Info;
		_rewards = _info.Rewards.GetRewards();
		_chestState = KRActivityManager.Instance.GetChestState(_info.internalId);
		_rewardComponentList.Initialize(SetReward);
		UpdateUI();
	}
	public override void OnHide(UIControler.UIParameter orgParam = null)
	{
		base.OnHide(orgParam);

		_rewardComponentList.Dispose();
    }
	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(this.ID);
	}

	public void UpdateUI()
	{
		_rewardComponentList.SetData(_rewards.Count, true);
		// Only CanClaim enables the button. NotClaimed shows a disabled "claim", and Claimed shows
		// a disabled "claimed".
		if (_chestState == KRChestState.NotClaimed)
		{
			_buttonClaim.isEnabled = false;
			_labelButton.text = Utils.XLAT("id_claim");
		}
		else if (_chestState == KRChestState.CanClaim)
		{
			_buttonClaim.isEnabled = true;
			_labelButton.text = Utils.XLAT("id_claim");
		}
		else
		{
			_buttonClaim.isEnabled = false;
			_labelButton.text = Utils.XLAT("id_claimed");
		}
    }

	public void SetReward(int index, GameObject go)
	{
		SimpleItemIcon icon = go.GetComponent<SimpleItemIcon>();
		// index is the row position given by the component list and points into the cached
		// _rewards.
		Reward.RewardsValuePair reward = _rewards[index];
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(reward.internalID);
		icon.SetData(info, reward.value);
	}

	public void OnClaim()
	{
		// The popup closes before the server answers. The callback uses the cached _rewards, so it
		// animates the list the popup showed.
		UIManager.inst.ClosePopup(this.ID);
		KRActivityManager.Instance.RequestClaimStage(_info.internalId, 
			() =>
			{
				RewardsCollectionAnimator.Instance.CollectReward(_rewards);
			});
	}
}
