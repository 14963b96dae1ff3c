/*
 * A lazy singleton that turns item ids and counts into entries of RewardsCollectionAnimator's item
 * list, then starts its collect animation. Both overloads clear the list first, so each call
 * replaces whatever was queued before.
 */
using System.Collections.Generic;

/// <summary>
/// Plays the reward collect effect for items just won (each item's icon and count flying to
/// the bag).
/// </summary>
public class DicePayload
{
    private static DicePayload _instance;

    public static DicePayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new DicePayload();
            return _instance;
        }
    }

    public void ShowCollectEffect(List<Item2RewardInfo.Data> items)
    {
        // Items whose ids are missing from the item table are skipped by Add. If every id is
        // unknown, CollectItems still runs, with nothing queued.
        RewardsCollectionAnimator.Instance.Clear();
        foreach (Item2RewardInfo.Data item in items)
            Add(item.itemid, item.count);
        RewardsCollectionAnimator.Instance.CollectItems(false);
    }

    public void ShowCollectEffect(long itemId, double count)
    {
        RewardsCollectionAnimator.Instance.Clear();
        Add(itemId, count);
        RewardsCollectionAnimator.Instance.CollectItems(false);
    }

    private static void Add(long itemId, double count)
    {
        // An unknown id yields null here, and the item adds nothing.
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (info == null)
            return;
        ItemRewardInfo.Data data = new ItemRewardInfo.Data();
        data.icon = info.ImagePath;
        data.count = count;
        RewardsCollectionAnimator.Instance.items.Add(data);
    }
}
