/*
 * Fills one titled row of chest drop results. Each drop's item id is looked up in the item config
 * and shown with its amount in a pooled item view, in input order, and then the grid is laid out.
 * An empty drop list hides the grid and leaves the title label unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonTicketChestResultItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UIGrid grid;
    public PrefabPool prefabPool;

    private List<ItemStaticInfoEffectWrapper> _itemList;

    public void SetData(List<SeasonTicketComposeAndUseInfo.DropItem> oneDropInfos_, string title_)
    {
        int dropCount = oneDropInfos_.Count;
        NGUITools.SetActive(grid.gameObject, dropCount > 0);
        if (dropCount > 0)
        {
            nameLabel.text = title_;
            // Makes the pool supply dropCount views in _itemList, which the loop below fills by
            // position.
            prefabPool.GetSpawnCount(dropCount, ref _itemList, false);
            int index = 0;
            foreach (var oneDropItemData in oneDropInfos_)
            {
                long oneDropItemID = oneDropItemData.internalId_;
                long oneDropItemCount = oneDropItemData.amount_;
                ItemStaticInfo itemCfg = ConfigManager.inst.DB_Items.GetItem(oneDropItemID);

                _itemList[index].SetData(itemCfg, oneDropItemCount);
                ++index;
            }
            grid.Reposition();
        }
    }
    public void RefreshItemPos()
    {
        grid.Reposition();
    }
}
