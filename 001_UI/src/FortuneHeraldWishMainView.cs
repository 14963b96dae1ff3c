/*
 * Renders the wish screen from config and player data. It draws the header with the layer title
 * and cost-item count, the remaining counts per quality, the big reward cell and a pooled, sorted
 * list of normal rewards. It then picks the effect by whether this is the top layer and lays out
 * the buttons by view type. SetData returns early if the data, cost item or layer is null. The bag
 * count it reads is cached for SetViewType, which colors the cost labels with it and so must run
 * afterward.
 */
using UnityEngine;
using System.Collections.Generic;

using DB;

public class FortuneHeraldWishMainView : MonoBehaviour
{
    //头部
    public UILabel tittleLabel;
    public UITexture consumeItemIconTexture;
    public UILabel consumeItemCountLabel;
    //奖励信息
    public UILabel bigRemainLabel;
    public UILabel bronzeRemainLabel;
    public UILabel silverRemainLabel;

    //奖品物品列表
    public UITable table;
    public FortuneHeraldRewardItem bigRewardItem;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;

    public UIButton resetBtn;
    public UILabel resetLabel;

    //底部按钮
    public UIGrid btnGrid;
    public GameObject previewObj;
    public UIButton wishOneBtn;
    public UIButtonGray wishOneBtnGray;
    public UITexture wishOneIconTexture;
    public UILabel wishOneLabel;
    public UILabel wishOneCostLabel;
    public UIButton wishTenBtn;
    public UIButtonGray wishTenBtnGray;
    public UITexture wishTenIconTexture;
    public UILabel wishTenLabel;
    public UILabel wishTenCostLabel;

    //特效
    public GameObject dijiEffectObj;
    public GameObject gaojieEffectObj;

    /// <summary>
    /// Bag count of the cost item as of the last SetData.
    /// </summary>
    private long _comsumeItemCount;
    /// <summary>
    /// The scroll is reset only on the first draw, so redraws after a wish keep the player's scroll
    /// position.
    /// </summary>
    private bool _isFirst = true;

    public void SetData(ItemStaticInfo consumeItem, FortuneHeraldLayerInfo layerInfo, List<FortuneHeraldRewardsInfo> rewardsInfoList, FortuneHeraldData fortuneHeraldData, WishViewType viewType)
    {
        if (fortuneHeraldData == null || consumeItem == null || layerInfo == null)
        {
            return;
        }
        tittleLabel.text = Utils.XLATParam("event_herald_fortune_level_title", layerInfo.layer);
        BuilderFactory.Instance.Build(consumeItemIconTexture, consumeItem.ImagePath, null);
        _comsumeItemCount = ItemBag.Instance.GetItemCount(consumeItem.internalId);
        consumeItemCountLabel.text = Utils.FormatThousands(_comsumeItemCount.ToString());

        // The jackpot shows 0/1 once won and 1/1 before.
        bigRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_jackpot", fortuneHeraldData.WinSpecialReward == true ? 0 : 1, 1);
        long totalCount;
        long remainCount = fortuneHeraldData.GetRemainCount(out totalCount, FortuneHeraldManager.QualityType.sliver);
        bronzeRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_rare", remainCount, totalCount);
        remainCount = fortuneHeraldData.GetRemainCount(out totalCount, FortuneHeraldManager.QualityType.bronze);
        silverRemainLabel.text = Utils.XLATParam("event_herald_fortune__reward_normal", remainCount, totalCount);

        // Sorts the caller's list in place. Rewards with some left come before exhausted ones,
        // then the sliver quality comes first, then ascending internal id. Remaining is num minus
        // times won, so a reward with num 3 won 3 times has 0 and sinks.
        rewardsInfoList.Sort((FortuneHeraldRewardsInfo x, FortuneHeraldRewardsInfo y) =>
        {
            long xRemainCount = x.num - fortuneHeraldData.GetRewardCountByRewardInternalId(x.internalId);
            long yRemainCount = y.num - fortuneHeraldData.GetRewardCountByRewardInternalId(y.internalId);

            if (xRemainCount <= 0 && yRemainCount > 0)
            {
                return 1;
            }

            if (xRemainCount > 0 && yRemainCount <= 0)
            {
                return -1;
            }

            if (FortuneHeraldManager.QualityType.sliver == x.quality && FortuneHeraldManager.QualityType.sliver != y.quality)
            {
                return -1;
            }

            if (FortuneHeraldManager.QualityType.sliver != x.quality && FortuneHeraldManager.QualityType.sliver == y.quality)
            {
                return 1;
            }


            return x.internalId.CompareTo(y.internalId);
        });

        // The big reward cell always has a total of 1 and a remaining count of 0 or 1, matching
        // the jackpot label.
        bigRewardItem.SetData(layerInfo.specialRewardId, layerInfo.specialRewardValue, 1, FortuneHeraldManager.QualityType.bigReward, fortuneHeraldData.WinSpecialReward == true ? 0 : 1);

        int rewardCount = rewardsInfoList.Count;
        List<FortuneHeraldRewardItem> rewardItemList = null;
        // One pooled cell per reward, filled in sorted order.
        prefabPool.GetSpawnCount(rewardCount, ref rewardItemList, true);
        for (int i = 0; i < rewardCount; i++)
        {
            FortuneHeraldRewardsInfo rewardInfo = rewardsInfoList[i];
            remainCount = rewardInfo.num - fortuneHeraldData.GetRewardCountByRewardInternalId(rewardInfo.internalId);
            rewardItemList[i].SetData(rewardInfo.reward, rewardInfo.value, rewardInfo.num, rewardInfo.quality, remainCount);
        }
        grid.Reposition();
        table.Reposition();

        if (_isFirst)
        {
            scrollView.ResetPosition();
            _isFirst = false;
        }

        // The low-tier effect shows on any layer except the max layer, and the high-tier effect
        // only on the max layer.
        NGUITools.SetActive(dijiEffectObj, fortuneHeraldData.layerId != DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId);
        NGUITools.SetActive(gaojieEffectObj, fortuneHeraldData.layerId == DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId);

        SetViewType(consumeItem, layerInfo, fortuneHeraldData,viewType);
    }

    /// <summary>
    /// The reset button and label show only in the wish view after the jackpot is won, and only
    /// when resetTimes is -1 or resetTimes is above 1 and above the resets used. With resetTimes 3,
    /// one reset used shows them and three used hides them.
    /// </summary>
    private void SetViewType(ItemStaticInfo consumeItem, FortuneHeraldLayerInfo layerInfo,FortuneHeraldData fortuneHeraldData, WishViewType viewType)
    {
        bool isWin = fortuneHeraldData.WinSpecialReward;
        NGUITools.SetActive(resetLabel.gameObject, (viewType == WishViewType.Wish) && isWin && ((layerInfo.resetTimes > 1 && layerInfo.resetTimes > fortuneHeraldData.resetTimes) || (-1 == layerInfo.resetTimes)));
        NGUITools.SetActive(resetBtn.gameObject, (viewType == WishViewType.Wish) && isWin && ((layerInfo.resetTimes > 1 && layerInfo.resetTimes > fortuneHeraldData.resetTimes) || (-1 == layerInfo.resetTimes)));

        NGUITools.SetActive(btnGrid.gameObject, WishViewType.Wish == viewType);
        NGUITools.SetActive(wishOneBtn.gameObject, WishViewType.Wish == viewType);
        NGUITools.SetActive(wishTenBtn.gameObject, WishViewType.Wish == viewType);

        NGUITools.SetActive(previewObj, WishViewType.Preview == viewType);

        if (viewType == WishViewType.Wish)
        {
            // Reads used/limit, with "-" for a limit of -1, for example 2/-.
            resetLabel.text = Utils.XLAT("event_herald_fortune_jackpot_win_reset") + fortuneHeraldData.resetTimes + "/" + (layerInfo.resetTimes == -1 ? "-" : layerInfo.resetTimes.ToString());
            btnGrid.Reposition();

            long costValue = layerInfo.costItemValue;
            // Initial wish one button and wish one time.
            BuilderFactory.Instance.Build(wishOneIconTexture, consumeItem.ImagePath, null);
            wishOneLabel.text = string.Format(Utils.XLAT("event_herald_fortune_wish_button"), 1);
            wishOneCostLabel.text = costValue.ToString();
            // Red when the cost exceeds the cached bag count, light grey otherwise.
            wishOneCostLabel.color = costValue > _comsumeItemCount ? Color.red : new Color(207 / 255f, 207 / 255f, 207 / 255f);

            // Initial wish ten button and wish ten times.
            BuilderFactory.Instance.Build(wishTenIconTexture, consumeItem.ImagePath, null);
            // Same cap as the dialog uses, so the label, the cost and the request agree; amount 3
            // shows 3 wishes at 3 × costValue.
            long remainCount = fortuneHeraldData.amount;
            long wishCount = remainCount >= FortuneHeraldManager.WISH_TIMES ? FortuneHeraldManager.WISH_TIMES : remainCount;
            wishTenLabel.text = string.Format(Utils.XLAT("event_herald_fortune_wish_button"), wishCount);
            wishTenCostLabel.text =  (costValue * wishCount).ToString();
            wishTenCostLabel.color = (costValue * wishCount) > _comsumeItemCount ? Color.red : new Color(207 / 255f, 207 / 255f, 207 / 255f);
            // Gray the wish one button and wish ten times.
            if (remainCount <= 0)
            {
                // With nothing left, the single-wish button is grayed and its collider disabled so
                // clicks don't reach the dialog.
                wishOneBtnGray.SetGray(true, false);
                wishOneBtn.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                wishOneBtnGray.SetGray(false, false);
                wishOneBtn.GetComponent<BoxCollider>().enabled = true;
            }

            // The multi-wish button is disabled at one draw or fewer, which leaves the single wish
            // for the last draw.
            if (remainCount <= 1)
            {
                wishTenBtnGray.SetGray(true, false);
                wishTenBtn.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                wishTenBtnGray.SetGray(false, false);
                wishTenBtn.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }
}
