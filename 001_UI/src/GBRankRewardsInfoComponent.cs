/*
 * Fills one rank-band row of the golden box rank rewards list: a title with the rank range and a
 * pooled grid of reward items. The server-rank overload also fills a second grid of alliance
 * rewards, which is hidden when there are none. The global-rank overload fills only the main grid.
 * Both build the title through GetTittle and reposition their grids after filling.
 */
using UnityEngine;
using System.Collections.Generic;
public class GBRankRewardsInfoComponent : MonoBehaviour
{
    public UILabel tittleLabel;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public GameObject allianceObj;
    public UIGrid allianceGrid;
    public PrefabPool alliancePrefabPool;
    /// <summary>
    /// Pooled reward slots, resized by GetSpawnCount to the reward count on each SetData.
    /// </summary>
    private List<ItemStaticInfoComponent> _infoComponents = new List<ItemStaticInfoComponent>();
    private List<ItemStaticInfoComponent> _allianceInfoComponents = new List<ItemStaticInfoComponent>();
    public void SetData(GoldenBoxServerRankRewardInfo info)
    {
        tittleLabel.text = GetTittle(info.serverRankMax, info.serverRankMin);

        var rewardList = info.AllRewards;
        // Puts the reward whose id equals first_item_id first and orders the rest by ascending
        // internalID; for example ids 30, 10, 20 with first_item_id 20 become 20, 10, 30.
        rewardList.Sort((x, y) =>
        {
            if (x.internalID == info.first_item_id && y.internalID != info.first_item_id)
                return -1;

            if (x.internalID != info.first_item_id && y.internalID == info.first_item_id)
                return 1;

            return x.internalID.CompareTo(y.internalID);
        });
        int infoCount = rewardList.Count;
        prefabPool.GetSpawnCount<ItemStaticInfoComponent>(infoCount, ref _infoComponents);
        for (int i = 0; i < infoCount; ++i)
        {
            _infoComponents[i].SetData(rewardList[i].internalID, rewardList[i].value);
        }
        grid.Reposition();

        // A null AllianceRewards counts as zero rewards, which hides the alliance block and spawns
        // no alliance slots.
        int allianceCount = info.AllianceRewards != null ? info.AllianceRewards.GetRewards().Count : 0;
        NGUITools.SetActive(allianceObj, allianceCount > 0);

        // An empty list stands in when AllianceRewards is null; the loop below never reads it
        // because the count is then 0.
        rewardList = info.AllianceRewards != null ? info.AllianceRewards.GetRewards() : new List<Reward.RewardsValuePair>();
        alliancePrefabPool.GetSpawnCount<ItemStaticInfoComponent>(allianceCount, ref _allianceInfoComponents);
        for (int i = 0; i < allianceCount; ++i)
        {
            _allianceInfoComponents[i].SetData(rewardList[i].internalID, rewardList[i].value);
        }
        allianceGrid.Reposition();
    }

    public void SetData(GoldenBoxGlobalRankRewardInfo info)
    {
        tittleLabel.text = GetTittle(info.globalRankMax, info.globalRankMin);
        List<Reward.RewardsValuePair> allReward = info.AllRewards;
        int infoCount = allReward.Count;
        prefabPool.GetSpawnCount<ItemStaticInfoComponent>(infoCount, ref _infoComponents);
        for (int i = 0; i < infoCount; ++i)
        {
            _infoComponents[i].SetData(allReward[i].internalID, allReward[i].value);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Builds the rank text: a single rank when both ends match, for example 3, otherwise
    /// "min~max", for example min 4 and max 10 give "4~10", which is passed as argument "0" of the
    /// localized title.
    /// </summary>
    private string GetTittle(long max, long min)
    {
        string context;

        if (max == min)
        {
            context = max.ToString();
        }
        else
        {
            context = $"{min}~{max}";
        }
        return Utils.XLAT("event_gold_chest_rank_1", "0", context);
    }
}
