/*
 * Lists the hero bag's equipment-material consumables in a pooled grid and keeps one of them
 * selected. SetData reloads the list from ItemBag, fills one pooled component per item at 1.3x
 * scale, and toggles the empty-state object. It then calls SetSelected, which reports the resolved
 * selection, or null, through the click callback. Clicking a grid item reports the matching data
 * through the same callback.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

public class EquipmentLordMaterialView : MonoBehaviour
{
    public ItemStaticInfoComponent itemComponent;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;
    public GameObject noMaterialObj;
    public GameObject materialObj;

    private List<ConsumableItemData> _equipmentMaterialItems;
    private System.Action<ConsumableItemData> _onClickMaterialItem;
    private List<ItemStaticInfoComponent> _staticInfoComponents;
    /// <summary>
    /// The scroll position is reset only on the first non-empty fill, so later refreshes keep the
    /// user's scroll position.
    /// </summary>
    private bool _isFist = true;
    
    public void SetData(ConsumableItemData selectedItemData, System.Action<ConsumableItemData> onClickMaterialItem)
    {
        _equipmentMaterialItems = ItemBag.Instance.GetConsumableEquipmentMaterialItems(BagType.Hero);
        _onClickMaterialItem = onClickMaterialItem;
        int count = _equipmentMaterialItems.Count;
        prefabPool.GetSpawnCount(count, ref _staticInfoComponents, true);
        for (int i = 0; i < count; i++)
        {
            ConsumableItemData itemData = _equipmentMaterialItems[i];
            _staticInfoComponents[i].SetData(itemData.internalId, itemData.quantity, OnClickItem);
            _staticInfoComponents[i].transform.localScale =new Vector3(1.3f, 1.3f, 1.0f);
        }

        NGUITools.SetActive(noMaterialObj, count <= 0);
        NGUITools.SetActive(materialObj, count > 0);
        if (count > 0)
        {
            grid.Reposition();
            if (_isFist)
            {
                scrollView.ResetPosition();
                _isFist = false;
            }
        }

        SetSelected(selectedItemData);
    }

    /// <summary>
    /// Matches by internalId. If no item matches, Find returns null and null is passed on.
    /// </summary>
    private void OnClickItem(ItemStaticInfo info, long amount, bool click)
    {
        if (null != _onClickMaterialItem)
        {
            _onClickMaterialItem(_equipmentMaterialItems.Find(x => x.internalId == info.internalId));
        }
    }

    /// <summary>
    /// SetData must run first because this reads the loaded list. A null argument selects the first
    /// item. Otherwise the item is found again by internalId in the fresh list, so the current copy
    /// with its current quantity is used. If the item is gone, the highlight is left unchanged and
    /// null is reported. An empty list also reports null.
    /// </summary>
    public void SetSelected(ConsumableItemData materialItemData)
    {
        if (_equipmentMaterialItems.Count > 0)
        {
            if (materialItemData == null)
            {
                materialItemData = _equipmentMaterialItems[0];
            }
            else
            {
                materialItemData = _equipmentMaterialItems.Find(x => x.internalId == materialItemData.internalId);
            }
            if (materialItemData != null)
            {
                // The detail view is given quantity 0 and no click handler.
                itemComponent.SetData(materialItemData.internalId, 0, null);
                for (int i = 0, size = _staticInfoComponents.Count; i < size; i++)
                {
                    _staticInfoComponents[i].SetSelected(materialItemData.internalId);
                }
            }
        }
        else
        {
            materialItemData = null;
        }

        if (null != _onClickMaterialItem)
        {
            _onClickMaterialItem(materialItemData);
        }
    }
}
