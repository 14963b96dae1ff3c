/*
 * Shows one phase reward row: level text, item icons from the reward config and a claim area. The
 * owner calls Initialize once, SetData on each bind and Dispose at teardown. SetData stores the
 * level and reward list, and the inner list binds icons through SetRewardData from that list. The
 * claim button asks the manager to claim and, in the completion callback, animates the same
 * rewards.
 */
using System.Collections.Generic;
using DB;
using static Reward;
using UnityEngine;

public class ExpeditionActivityRewardComponent : MonoBehaviour
{
    [SerializeField] private UILabel _labelIndex;
    [SerializeField] private UIComponentList _componentList;
    [SerializeField] private UILabel _labelState;
    [SerializeField] private UIButton _buttonClaim;
    [SerializeField] private UILabel _labelClaimed;

    private ExpeditionMainInfo _levelInfo;
    private List<RewardsValuePair> _rewards;

    public void Initialize()
    {
        _componentList.Initialize(SetRewardData);
    }

    public void Dispose()
    {
        _componentList.Dispose();
    }

    public void SetData(ExpeditionMainInfo levelInfo, ExpeditionData.RewardState state)
    {
        _levelInfo = levelInfo;
        _labelIndex.text = levelInfo.LevelStr;

        ExpeditionRewardInfo expeditionRewardInfo = ConfigManager.inst.DB_Expedition_Reward.GetData(levelInfo.StepRewardID);
        // Assigned before SetData(count) because SetRewardData reads it.
        _rewards = expeditionRewardInfo.Rewards.GetRewards();
        _componentList.SetData(_rewards.Count);

        // Claimed shows green "claimed" text and hides the button; NotClaim shows only the button;
        // any other state shows white "not achieved" and hides the button.
        if (state == ExpeditionData.RewardState.Claimed)
        {
            Utils.SetActive(_labelState.gameObject, true);
            _labelState.text = Utils.XLAT("id_claimed");
            _labelState.color = ColorConstant.Green;
            _labelIndex.color = ColorConstant.Green;
            Utils.SetActive(_buttonClaim.gameObject, false);
        }
        else if (state == ExpeditionData.RewardState.NotClaim)
        {
            Utils.SetActive(_labelState.gameObject, false);
            Utils.SetActive(_buttonClaim.gameObject, true);
            // The button label is set only in the claimable state.
            _labelClaimed.text = Utils.XLAT("id_claim");
            _labelIndex.color = ColorConstant.Green;
        }
        else
        {
            Utils.SetActive(_labelState.gameObject, true);
            _labelState.text = Utils.XLAT("id_not_achieved");
            _labelState.color = ColorConstant.White;
            _labelIndex.color = ColorConstant.White;
            Utils.SetActive(_buttonClaim.gameObject, false);
        }
    }

    private void SetRewardData(int index, GameObject go)
    {
        RewardsValuePair valuePair = _rewards[index];
        SimpleItemIcon icon = go.GetComponent<SimpleItemIcon>();
        var item = ConfigManager.inst.DB_Items.GetItem(valuePair.internalID);
        // The reward value is cast to long to serve as the icon count.
        icon.SetData(item, (long)valuePair.value);
    }

    public void OnClaimClick()
    {
        // The animation is passed as the completion callback, so it plays after the request rather
        // than at the click.
        ExpeditionManager.Instance.RequestClaimPhaseReward(_levelInfo.internalId, () =>
        {
            RewardsCollectionAnimator.Instance.CollectReward(_rewards, true);
        });
    }
}
