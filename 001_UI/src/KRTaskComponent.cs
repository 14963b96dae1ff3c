/*
 * One row of the kingdom revival task list. Initialize must run before SetData because it
 * registers SetReward with the reward list, and Dispose releases the list. SetData reads the
 * quest's config row and the player's DB record, then fills the description and progress and
 * toggles the go-to button, the claim button and the claimed label. OnGoTo dispatches the quest's
 * link, and OnClaim claims through KRActivityManager and animates the rewards on success.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;
using UI;

public class KRTaskComponent : MonoBehaviour
{
	// Editor fields
	[SerializeField] private UILabel _labelDesc;
	[SerializeField] private UILabel _labelProgress;
	[SerializeField] private UIComponentList _rewardComponentList;
	[SerializeField] private UIButton _buttonGoTo;
	[SerializeField] private UIButton _buttonClaim;
    [SerializeField] private UILabel _labelClaimed;

    private KingdomRevolutionData _data;
	private ActivitySevenDayQuestMain _info;
	private QuestLinkHUDInfo _linkInfo;

    public void Initialize()
    {
        _rewardComponentList.Initialize(SetReward);
    }

    public void Dispose()
    {
        _rewardComponentList.Dispose();
    }

    public void SetData(ActivitySevenDayQuestMain info)
    {
	    _info = info;
		// The record is null when the player has no data for this quest, and the else branch
		// handles that case.
		_data = DBManager.inst.DB_KingdomRevolution.GetData(info.internalId);
        List<Reward.RewardsValuePair> rewards = _info.Rewards.GetRewards();

        _linkInfo = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(_info.GoTo);

        _rewardComponentList.SetData(rewards.Count, false);

		if (_data != null)
		{
			_labelDesc.text = Utils.XLAT(_info.description, "0", info.param);
			_labelProgress.text = Utils.XLAT("event_prove_strength_progress", "0", _data.Progress.ToString(), "1", _info.param);

			// Go-to shows only when a link exists and the task is Doing or None. Claim shows only
			// for Done, and the claimed label only for Commit.
			var isEnableGoTo = _linkInfo != null && (_data.State == KRTaskState.Doing || _data.State == KRTaskState.None);
			Utils.SetActive(_buttonGoTo.gameObject, isEnableGoTo);

			Utils.SetActive(_buttonClaim.gameObject, _data.State == KRTaskState.Done);
			Utils.SetActive(_labelClaimed.gameObject, _data.State == KRTaskState.Commit);
		}
		else
		{
			_labelDesc.text = Utils.XLAT(_info.description, "0", info.param);
			// Without a record, progress shows 0 and only the go-to button can appear, whenever a
			// link exists.
			_labelProgress.text = Utils.XLAT("event_prove_strength_progress", "0", 0, "1", _info.param);

			var isEnableGoTo = _linkInfo != null;
			Utils.SetActive(_buttonGoTo.gameObject, isEnableGoTo);

			Utils.SetActive(_buttonClaim.gameObject, false);
			Utils.SetActive(_labelClaimed.gameObject, false);
		}
    }

    public void OnGoTo()
    {
		if (_linkInfo != null)
			LinkerHub.Instance.Distribute(_linkInfo.Param);
    }

    public void OnClaim()
    {
		// Rewards are read before the request, so the callback animates the same list that was
		// claimed.
		var rewards = _info.Rewards.GetRewards();
		KRActivityManager.Instance.RequestClaim(_info.internalId, () =>
        {
			RewardsCollectionAnimator.Instance.CollectReward(rewards); 
        });
    }

    private void SetReward(int index, GameObject go)
    {
        SimpleItemIcon icon = go.GetComponent<SimpleItemIcon>();
        // The reward list is rebuilt from _info for each row that is filled.
        var rewards = _info.Rewards.GetRewards();
        Reward.RewardsValuePair reward = rewards[index];
        icon.SetData(reward.internalID, reward.value);
    }
}
