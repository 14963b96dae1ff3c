/*
 * Shows one season ticket reward cell: the item of the first reward, its claimed, locked and
 * claimable markers, and an optional effect. A click claims through the stored callback when
 * claimable, and otherwise opens the item tip.
 */
using System;
using UnityEngine;

public class SeasonTicketRewardItem : ItemStaticInfoComponent
{
    [Header("Self")]
    public GameObject haveRewardObj;
    public GameObject canRewardObj;

    public GameObject maskObj;
    public LoadPrefab highEffect;

    HonorPassMainInfo _mainInfo; // 记录当前的奖励数据
    bool _canReward; // 记录是否可以点击领取
    Action<HonorPassMainInfo> _onClickRewardItem;

    public void SetData(HonorPassMainInfo mainInfo, bool haveReward, bool levelReach, bool isUnlock, Action<HonorPassMainInfo> onClickRewardItem)
    {
        _mainInfo = mainInfo;
        _onClickRewardItem = onClickRewardItem;

        // 数据都服务器给固定了，这里取第一个就行
        var rewardList = mainInfo.Rewards.GetRewards();
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem( rewardList[0].internalID );  // 只支持物品奖励，切记！
        // If the reward's id is not in the item table, the whole cell is hidden and none of its
        // markers are updated.
        NGUITools.SetActive(gameObject, (null != itemInfo));
        if( null != itemInfo)
        {
            SetData(rewardList[0].internalID, (long)rewardList[0].value, null);

			NGUITools.SetActive( haveRewardObj, haveReward);
            // The mask covers unlocked rewards whose level is not yet reached. A locked group
            // shows neither the mask nor the claim marker.
            NGUITools.SetActive(maskObj, isUnlock && !haveReward && !levelReach);
            _canReward = isUnlock && !haveReward && levelReach;
            NGUITools.SetActive(canRewardObj, _canReward);

            NGUITools.SetActive(highEffect.gameObject, !string.IsNullOrEmpty(mainInfo.Effect));
            // Loading runs even when Effect is empty; in that case the object stays hidden.
            highEffect.LoadAsync(mainInfo.Effect);
        }
    }

    protected override void OnClick()
    {
        if (_canReward)
        {
            _onClickRewardItem?.Invoke(_mainInfo);
        }
        else
        {
            // Claimed, locked and unreached rewards all fall back to the tip for the displayed
            // item.
            Utils.ShowItemTip(ItemStaticInfo.internalId, this.transform);
        }
    }
}
