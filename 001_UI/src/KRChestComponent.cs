/*
 * One chest slot of the kingdom revival chest bar. SetData stores the config row, shows the
 * required quest count, and toggles three objects by the state from KRActivityManager. A click
 * opens KRRewardsPopup for the stored row.
 */
using IxneLix.BlackFriday;
using UI;
using UnityEngine;

public class KRChestComponent : MonoBehaviour
{
	// Editor fields
	[SerializeField] private GameObject _goNotOpen;
	[SerializeField] private GameObject _goOpened;
	[SerializeField] private GameObject _goCanClaim;
	[SerializeField] private UILabel _labelNum;

	// Run time data.
	private ActivitySevenDayQuestChest _info;
	private KRChestState _state;

	public void SetData(ActivitySevenDayQuestChest info, long completedCount)
	{
		_info = info;
		_labelNum.text = _info.quest_num_req.ToString();
		// The state comes from the manager, not from the completedCount argument.
		_state = KRActivityManager.Instance.GetChestState(info.internalId);
		
		// 表现
		Utils.SetActive(_goNotOpen, _state == KRChestState.NotClaimed || _state == KRChestState.CanClaim);
		Utils.SetActive(_goOpened, _state == KRChestState.Claimed);
		Utils.SetActive(_goCanClaim, _state == KRChestState.CanClaim);
	}

	public void OnChestClick()
	{
		UIManager.inst.OpenPopup("KingdomRevolution/KRRewardsPopup",
			new KRRewardsPopup.Parameter()
			{
				Info = _info
			});
	}
}
