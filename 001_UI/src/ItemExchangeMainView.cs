/*
 * Fills the exchange view with before and after counts for the target item, a localized title and
 * description, and one ItemExchangeItem row for each compose ingredient the player holds. A first
 * pass counts the held ingredients to size the pooled rows. A second pass fills those rows in the
 * same order, so both passes must apply the same filter. isStep keeps the scroll position when
 * refreshing after a step change.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemExchangeMainView : MonoBehaviour
{
    public ItemStaticInfoComponent fromComponent;
    public ItemStaticInfoComponent toComponent;
    public UILabel title;
    public UILabel content;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;
    public UIButton exchangeBtn;

    public void SetData(ItemStaticInfo itemInfo, long canExchange, List<ItemComposeInfo> composeInfo, Dictionary<long, long> valueDic, System.Action<ItemComposeInfo, long, long> onItemValueChange, bool isStep)
    {
        long curCount = ItemBag.Instance.GetItemCount(itemInfo.internalId);
        fromComponent.SetData(itemInfo, curCount);
        // Shows the count after exchanging: holding 3 with canExchange 2 displays 5.
        toComponent.SetData(itemInfo, curCount + canExchange);

        title.text = string.Format(Utils.XLAT("toast_equipment_exchange_title"), itemInfo.LocName);
        content.text = string.Format(Utils.XLAT("toast_equipment_exchange_description"), itemInfo.LocName);

        int iCount = 0;
        for (int i = 0, count = composeInfo.Count; i < count; i++)
        {
            var iter = composeInfo[i].ComposeItems.GetEnumerator();
            while (iter.MoveNext())
            {
                // Only ingredients with a held count above zero get a row; an ingredient listed in
                // several compose entries is counted once per entry.
                if (ItemBag.Instance.GetItemCount(iter.Current.Key) > 0)
                {
                    iCount++;
                }
            }
            iter.Dispose();
        }

        List<ItemExchangeItem> itemList = null;
        // itemList receives iCount pooled rows, which the second pass fills by index.
        prefabPool.GetSpawnCount<ItemExchangeItem>(iCount, ref itemList);

        iCount = 0;
        for (int i = 0, count = composeInfo.Count; i < count; i++)
        {
            var iter = composeInfo[i].ComposeItems.GetEnumerator();
            while (iter.MoveNext())
            {
                int holdValue = (int)ItemBag.Instance.GetItemCount(iter.Current.Key);
                if (holdValue > 0)
                {
                    // An ingredient missing from valueDic starts at 0.
                    long useValue = valueDic.ContainsKey(iter.Current.Key) ? valueDic[iter.Current.Key] : 0;
                    // The ingredient's dictionary value is passed as the step.
                    itemList[iCount].SetData(composeInfo[i], iter.Current.Key, holdValue, useValue, iter.Current.Value, onItemValueChange);
                    iCount++;
                }
            }
            iter.Dispose();
        }
        grid.Reposition();

        if(!isStep)
        {
            scrollView.ResetPosition();
        }

        // Exchange is enabled only when at least one item can be exchanged.
        exchangeBtn.isEnabled = canExchange > 0;
    }
}
