/*
 * Draws one equipment row in the gem repository with its gem slots and forwards clicks. SetData
 * stores the equipment data and click callback for OnClick and passes the slot callback down to
 * each slot widget. SetSelected compares a chosen slot's inventory identifier with this
 * equipment's, and lets each slot make the same comparison by slot index.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GemRepositoryEquipment : MonoBehaviour
{
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel nameLabel;
    public UILabel isEquipedLabel;
    public List<GemRepositoryEquipmentSlot> gemSlotList;

    public GameObject selectObj;
    EquipmentGemSlotItemDataVO _eqGemVo;
    Action<EquipmentGemSlotItemDataVO> _onClickEquipment;
    public void SetData(EquipmentGemSlotItemDataVO eqGemVo, Action<EquipmentGemSlotItemDataVO> onClickEquipment, Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickSlot) {
      this._eqGemVo = eqGemVo;
      this._onClickEquipment = onClickEquipment;

      BuilderFactory.Instance.Build(frameTexture, eqGemVo.itemInfo.QualityImagePath, null, true, true, true, string.Empty);
      BuilderFactory.Instance.Build(iconTexture, eqGemVo.itemInfo.ImagePath, null, true, true, true, string.Empty);
      
      // The enhance level is appended only when positive: level 5 gives "Name+5" and level 0 gives
      // the bare name.
      nameLabel.text = eqGemVo.itemInfo.LocName + (eqGemVo.enhanceLevel > 0 ? "+" + eqGemVo.enhanceLevel.ToString() : string.Empty);
      Utils.SetItemNormalName(nameLabel, eqGemVo.itemInfo.Quality);
      NGUITools.SetActive(isEquipedLabel.gameObject, eqGemVo.isEquiped);
      // With 4 slot widgets and 2 slot entries, widgets 0 and 1 are filled, while 2 and 3 are
      // hidden and keep whatever data they had.
      if (gemSlotList != null) {
        int slotCount = gemSlotList.Count;
        for (int i = 0; i < slotCount; i++) {
          NGUITools.SetActive(gemSlotList[i].gameObject, i < eqGemVo.slotItemDataVOList.Count);
          if (i < eqGemVo.slotItemDataVOList.Count) {
            gemSlotList[i].SetData(eqGemVo.slotItemDataVOList[i], onClickSlot);
          }
        }
      }
    }

    void OnClick() {
      if (_onClickEquipment != null) {
        _onClickEquipment(_eqGemVo);
      }
    }

    public void SetSelected(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVo) {
      // Reads _eqGemVo's identifier, so SetData must have run first; a null selection clears the
      // marker here and in every slot.
      bool greenPoint = gemItemVo != null && gemItemVo.inventoryItemData.identifier.uid == this._eqGemVo.inventoryItemData.identifier.uid
        && gemItemVo.inventoryItemData.identifier.itemId == this._eqGemVo.inventoryItemData.identifier.itemId;
      NGUITools.SetActive(selectObj, greenPoint);
      int count = gemSlotList.Count;
      for (int i = 0; i < count; i++) {
        gemSlotList[i].SetSelected(gemItemVo, this._eqGemVo.inventoryItemData.identifier.uid, this._eqGemVo.inventoryItemData.identifier.itemId);
      }
    }
}
