/*
 * Lists the equipment rows of the gem repository, or a no-equipment placeholder when the list is
 * empty. SetData spawns one pooled row per entry and fills it. SetSelected then marks the chosen
 * slot on every row and, on its first call only, resets the scroll and centres the row holding the
 * selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GemRepositoryEquipmentListView : MonoBehaviour
{
    public GameObject noEquipment;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;    

    List<EquipmentGemSlotItemDataVO> _eqGemVoList;
    List<GemRepositoryEquipment> _gemRepEqList;
    bool _setScroll = false;
    public void SetData(List<EquipmentGemSlotItemDataVO> eqGemVoList, Action<EquipmentGemSlotItemDataVO> onClickEquipment, Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickSlot) {
      this._eqGemVoList = eqGemVoList;
      int count = eqGemVoList.Count;
      // The placeholder and the scroll view are mutually exclusive; with zero entries, rows are
      // neither spawned nor refreshed.
      NGUITools.SetActive(noEquipment, count <= 0);
      NGUITools.SetActive(scrollView.gameObject, count > 0);
      if (count > 0) {
        prefabPool.GetSpawnCount(count, ref _gemRepEqList, true);
        for (int i = 0; i < count; i++) {
          _gemRepEqList[i].SetData(eqGemVoList[i], onClickEquipment, onClickSlot);
        }
        grid.Reposition();
      }
    }

    public void SetSelected(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVo) {
      if (_gemRepEqList != null) {
        int count = _gemRepEqList.Count, index = 0;
        for (int i = 0; i < count; i++) {
          _gemRepEqList[i].SetSelected(gemItemVo);
          // Matching is by reference to the same InventoryItemData. If no row matches, index stays
          // 0 and the first row is focused; if several match, the last one wins.
          if (gemItemVo != null && i < this._eqGemVoList.Count && gemItemVo.inventoryItemData == this._eqGemVoList[i].inventoryItemData) {
            index = i;
          }
        }
        if (!_setScroll) {
          scrollView.ResetPosition();
          // Rows are centred only when there are at least 4 of them; with fewer, the reset
          // position is kept.
          if (count >= 4) {
            FocusChild(grid.transform.GetChild(index));
          }
          _setScroll = true;
        }
      }
    }

    private void FocusChild(Transform t)
    {
        // Corners 0 and 2 are opposite corners of the panel, so their average is the centre of the
        // visible area.
        var worldCorners = scrollView.panel.worldCorners;
        var scrollWorldPoint = (worldCorners[2] + worldCorners[0]) * 0.5f;

        var itemLocalPos = scrollView.panel.transform.InverseTransformPoint(t.position);
        var scrollLocalPoint = scrollView.panel.transform.InverseTransformPoint(scrollWorldPoint);

        var moveVector = itemLocalPos - scrollLocalPoint;

        // Moving the panel and shifting clipOffset by the same amount scrolls the content while
        // the clip window stays put. For example, an item 200 units below centre gives
        // moveVector.y -200, which raises the panel by 200 and lowers clipOffset.y by 200.
        scrollView.panel.transform.localPosition -= moveVector;
        var panelClipOffset = scrollView.panel.clipOffset;
        panelClipOffset.x += moveVector.x;
        panelClipOffset.y += moveVector.y;
        scrollView.panel.clipOffset = panelClipOffset;

        var bounds = scrollView.bounds;
        // Constraining afterwards pulls the view back inside the content bounds when the item sits
        // near an end and cannot be centred.
        var constraintOffset = scrollView.panel.CalculateConstrainOffset(bounds.min, bounds.max);
        scrollView.MoveRelative(constraintOffset);
    }
}
