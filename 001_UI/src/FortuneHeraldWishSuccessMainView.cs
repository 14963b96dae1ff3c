/*
 * Fills the wish result screen from a reward list and the layer's data. SetData shows the cost
 * item count and fills either the single card (jackpot or regular) or ten pooled card slots.
 * SetBottom then writes the remaining-reward labels, the wish buttons with their costs, the Next
 * or confirm button and the description. After an auto-reset, SetData overrides those labels and
 * buttons. Card components are spawned from LoadPrefabPools once and kept in fields for reuse on
 * later wishes. A reward id of 1 means the layer's special reward; other ids are looked up in the
 * rewards config.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

public class FortuneHeraldWishSuccessMainView : MonoBehaviour
{
    public UITexture consumeItemIconTexture;
    public UILabel consumeItemCountLabel;
    public LoadPrefabPool bigLoadPool;
    public LoadPrefabPool oneLodPool;
    /// <summary>
    /// Needs at least ten entries, because SetData fills slots 0 to 9 from it however many rewards
    /// came back.
    /// </summary>
    public List<LoadPrefabPool> tenLoadPool;

    public Transform tenBigRewardEffectTrans;

    public UILabel bigRemainLabel;
    public UILabel bronzeRemainLabel;
    public UILabel silverRemainLabel;
    public UILabel descLabel;
    public UIButton wishOneBtn;
    public UITexture wishOneIconTexture;
    public UILabel wishOneLabel;
    public UILabel wishOneCostLabel;
    public UIButton wishTenBtn;
    public UIButtonGray wishTenBtnGray;
    public UITexture wishTenIconTexture;
    public UILabel wishTenLabel;
    public UILabel wishTenCostLabel;
    public UIButton nextBtn;
    public UIButton sureBtn;
    public UIGrid grid;

    public FortuneHeraldWishSuccessAnimation animation;


    /// <summary>
    /// Spawned cards are cached across SetData calls, so each field is filled from its pool only
    /// once.
    /// </summary>
    FortuneHeraldWishReward _bigReward;
    FortuneHeraldWishReward _oneReward;
    List<FortuneHeraldWishReward> _tenReward;

    public void SetData(ItemStaticInfo consumeItem, FortuneHeraldData fortuneHeraldData, List<long> rewardInternalIdList, bool isAutoReset)
    {
        #region 设置消耗道具
        BuilderFactory.Instance.Build(consumeItemIconTexture, consumeItem.ImagePath);
        consumeItemCountLabel.text = Utils.FormatThousands(ItemBag.Instance.GetItemCount(consumeItem.internalId).ToString());
        #endregion

        #region 奖励
        int userCount = rewardInternalIdList.Count;
        if (userCount == 1)
        {
            if (rewardInternalIdList[0] == 1)       //大奖
            {
                if (null == _bigReward)
                {
                    _bigReward = bigLoadPool.GetSpawnCount<FortuneHeraldWishReward>();
                }
                _bigReward.SetData(fortuneHeraldData.LayerInfo.specialRewardId, fortuneHeraldData.LayerInfo.specialRewardValue, "bigreward");
            }
            else
            {
                if (null == _oneReward)
                {
                    _oneReward = oneLodPool.GetSpawnCount<FortuneHeraldWishReward>();
                }
                FortuneHeraldRewardsInfo info = ConfigManager.inst.DB_FortuneHeraldRewards.GetData(rewardInternalIdList[0]);
                _oneReward.SetData(info.reward, info.value, info.quality);
            }

            // The single-card animation keeps its own pooled cards, so it receives the same data.
            animation.oneAnimation.SetData(fortuneHeraldData, rewardInternalIdList);
        }

        // This is -1 when there is no jackpot. It is also computed for single results, where a
        // jackpot gives 0.
        long bigRewardIndex = rewardInternalIdList.FindIndex(x => x == 1);
        if (userCount > 1)
        {
            // The effect is hidden here. It is repositioned only when the jackpot index is above
            // 0; otherwise it keeps its last position.
            NGUITools.SetActive(tenBigRewardEffectTrans.gameObject, false);
            if (bigRewardIndex > 0)
            {
                // Parenting to the slot and zeroing the local transform puts the effect exactly on
                // the card. Reparenting to the slot's parent afterwards keeps that world position,
                // since Unity's parent setter preserves the world pose, so the effect ends up as a
                // sibling of the slots at the jackpot card's spot.
                tenBigRewardEffectTrans.parent = tenLoadPool[(int)bigRewardIndex].transform;
                tenBigRewardEffectTrans.localPosition = Vector3.zero;
                tenBigRewardEffectTrans.localRotation = Quaternion.identity;
                tenBigRewardEffectTrans.localScale = Vector3.one;
                tenBigRewardEffectTrans.parent = tenLoadPool[(int)bigRewardIndex].transform.parent;
            }

            if (null == _tenReward)
            {
                _tenReward = new List<FortuneHeraldWishReward>();
            }

            int spawnCount = _tenReward.Count;
            // There are always ten slots: with 3 rewards, slots 0 to 2 get their rewards and slots
            // 3 to 9 show the card back via itemId -1. Slots beyond the cached count are spawned
            // from their own pool and appended, so _tenReward[i] always matches tenLoadPool[i].
            for (int i = 0; i < 10; i++)
            {
                FortuneHeraldWishReward wrapper = null;
                if (i < spawnCount)
                {
                    wrapper = _tenReward[i];
                }
                else
                {
                    wrapper = tenLoadPool[i].GetSpawnCount<FortuneHeraldWishReward>();
                    _tenReward.Add(wrapper);
                }

                if (i < userCount)
                {
                    if (rewardInternalIdList[i] == 1)
                    {
                        wrapper.SetData(fortuneHeraldData.LayerInfo.specialRewardId, fortuneHeraldData.LayerInfo.specialRewardValue, "bigreward");
                    }
                    else
                    {
                        FortuneHeraldRewardsInfo info = ConfigManager.inst.DB_FortuneHeraldRewards.GetData(rewardInternalIdList[i]);
                        wrapper.SetData(info.reward, info.value, info.quality);
                    }
                }
                else
                {
                    wrapper.SetData(-1, -1, null);
                }
            }
        }

        #region 设置底部信息
        // bigRewardIndex >= 0 means a jackpot anywhere in the result, single or multi.
        SetBottom(consumeItem, fortuneHeraldData, (bigRewardIndex >= 0));
        #endregion
        #endregion

        // After an automatic reset, the labels are rewritten with 0 as the first parameter and
        // both wish buttons are replaced by the confirm button, overriding what SetBottom set.
        if (isAutoReset)
        {
            //这里是自动刷新的时候 
            #region 设置底部信息
            bigRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_jackpot", 0, 1);

            long silverCount;
            long bronzeCount = fortuneHeraldData.GetRemainCount(out silverCount, "silver");
            bronzeRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_rare", 0, silverCount);

            bronzeCount = fortuneHeraldData.GetRemainCount(out silverCount, "bronze");
            silverRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_normal", 0, silverCount);

            NGUITools.SetActive(wishOneBtn.gameObject, false);
            NGUITools.SetActive(wishTenBtn.gameObject,false);
            NGUITools.SetActive(sureBtn.gameObject, true);
            grid.Reposition();
            #endregion
        }
    }

    void SetBottom(ItemStaticInfo consumeItem, FortuneHeraldData fortuneHeraldData, bool bigReward)
    {
        // The first parameter is 0 once the special reward has been won, else 1; the second is
        // always 1.
        bigRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_jackpot", fortuneHeraldData.WinSpecialReward ? 0 : 1, 1);

        long silverCount;
        long bronzeCount = fortuneHeraldData.GetRemainCount(out silverCount, "silver");
        bronzeRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_rare", bronzeCount, silverCount);

        bronzeCount = fortuneHeraldData.GetRemainCount(out silverCount, "bronze");
        silverRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_normal", bronzeCount, silverCount);

        long amount = fortuneHeraldData.amount;
        // Both wish buttons show only while draws remain, and their icons, labels and costs are
        // set only in that case.
        NGUITools.SetActive(wishOneBtn.gameObject, amount > 0);
        NGUITools.SetActive(wishTenBtn.gameObject, amount > 0);
        if (amount > 0)
        {
            long costValue = fortuneHeraldData.LayerInfo.costItemValue;
            BuilderFactory.Instance.Build(wishOneIconTexture, consumeItem.ImagePath);
            wishOneLabel.text = string.Format(Utils.XLAT("event_herald_fortune_wish_button"), 1);
            wishOneCostLabel.text = costValue.ToString();

            BuilderFactory.Instance.Build(wishTenIconTexture, consumeItem.ImagePath);
            // Example: amount 7 with costItemValue 20 shows 7 draws costing 140; amount 15 caps at
            // 10 draws costing 200.
            long tempTimes = amount >= 10 ? 10 : amount;
            wishTenLabel.text = string.Format(Utils.XLAT("event_herald_fortune_wish_button"), tempTimes);
            wishTenCostLabel.text = (costValue * tempTimes).ToString();
            // Inside this branch, this means exactly one draw is left. The ten button is grayed
            // and its collider disabled so it cannot be clicked.
            if (amount <= 1)
            {
                wishTenBtnGray.SetGray(true);
                // 去掉底图的碰撞器
                wishTenBtn.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                wishTenBtnGray.SetGray(false);
                wishTenBtn.GetComponent<BoxCollider>().enabled = true;
            }
        }

        // "Next" only appears after a jackpot on a layer other than the highest one; with no draws
        // left and no "Next", the confirm button is shown.
        NGUITools.SetActive(nextBtn.gameObject, bigReward && fortuneHeraldData.layerId != DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId);
        NGUITools.SetActive(sureBtn.gameObject, (!bigReward || fortuneHeraldData.layerId == DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId) && amount <= 0);
        // Repositioned after the visibility changes so the grid lays out its children again.
        grid.Reposition();


        // With a jackpot, the description depends on whether draws remain and whether this is the
        // highest layer. Without one, it shows the empty-pool text when no draws remain and
        // nothing otherwise.
        if (bigReward)
        {
            if (amount <= 0)
            {
                if (fortuneHeraldData.layerId == DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId)
                {
                    descLabel.text = Utils.XLAT("event_herald_fortune_jackpot_empty_other");
                }
                else
                {
                    descLabel.text = Utils.XLAT("event_herald_fortune_jackpot_empty_next");
                }
            }
            else
            {
                if (fortuneHeraldData.layerId == DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId)
                {
                    descLabel.text = Utils.XLAT("event_herald_fortune_jackpot_win");
                }
                else
                {
                    descLabel.text = Utils.XLAT("event_herald_fortune_jackpot_next_level_description");
                }
            }
        }
        else
        {
            if (amount <= 0)
            {
                descLabel.text = Utils.XLAT("event_herald_fortune_reward_empty");
            }
            else
            {
                descLabel.text = string.Empty;
            }
        }
    }
}
