/*
 * Shows the special-reward group as item cells, sorted so that the highest item quality comes
 * first. When the reward data or its reward list is missing, it logs the group id and returns
 * without touching the pooled cells or the layout.
 */
using System.Collections.Generic;

public class BackFlowLoginReward : UnityEngine.MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;

    public void SetData(string rewardGroupId, RewardsSpecialInfo rewardInfo)
    {
        if(rewardInfo == null || rewardInfo.rewards == null)
        {
            D.Log("Can not find " + rewardGroupId + " in rewards_special");
            return;
        }
        List<Reward.RewardsValuePair> rewards = rewardInfo.rewards.GetRewards();
        rewards.Sort((Reward.RewardsValuePair x, Reward.RewardsValuePair y) =>
        {
            var itemInfo_x = ConfigManager.inst.DB_Items.GetItem(x.internalID);
            var itemInfo_y = ConfigManager.inst.DB_Items.GetItem(y.internalID);
            // Negating CompareTo turns the ascending quality order into a descending one.
            return -itemInfo_x.Quality.CompareTo(itemInfo_y.Quality);
        });
        int count = rewards.Count;
        // Starts as null on each call, so GetSpawnCount provides the cell list every time.
        List<ItemStaticInfoComponent> componentList = null;
        prefabPool.GetSpawnCount<ItemStaticInfoComponent>(count, ref componentList);
        for (int i = 0; i < count; i++)
        {
            componentList[i].SetData(rewards[i].internalID, rewards[i].value);
        }
        grid.Reposition();
        scrollView.ResetPosition();
    }
}
