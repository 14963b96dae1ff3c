/*
 * Draws one gem slot of an equipment row. An empty slot shows a type-specific placeholder, plus a
 * plus mark when a spare gem of that type exists. A filled slot shows the gem's icon, quality
 * frame and level, and a red point when a better spare gem or an upgrade is available. Clicks pass
 * the stored slot data to the callback given in SetData.
 */
using System;
using DB;
using UnityEngine;

public class GemRepositoryEquipmentSlot : MonoBehaviour {
    public UISprite emptyGemSlotIcon;
    public GameObject plusObj;
    public UITexture gemIcon;
    public UITexture gemFrame;
    public UILabel gemLevel;
    public GameObject redPoint;

    public GameObject selectObj;

    EquipmentGemSlotItemDataVO.GemSlotItemDataVO _curGemItemVO;
    Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> _onClickSlot;

    public void SetData(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVO, Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickSlot) {
      this._curGemItemVO = gemItemVO;
      this._onClickSlot = onClickSlot;
      NGUITools.SetActive(this.emptyGemSlotIcon.gameObject, null == gemItemVO.gemData);
      NGUITools.SetActive(this.gemIcon.gameObject, null != gemItemVO.gemData);
      if (gemItemVO.gemData == null) {
        this.emptyGemSlotIcon.spriteName = this.GetGemTypeSpriteByType(gemItemVO.gemType);
        NGUITools.SetActive(this.plusObj, gemItemVO.HaveCanInlaidGem());
      }
      else {
        ConfigEquipmentGemInfo gemConfigInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemItemVO.gemData.ConfigId);
        // With no config for the gem, the icon, level and red point keep whatever they showed
        // before.
        if (gemConfigInfo != null) {
          BuilderFactory.Instance.HandyBuild(gemIcon, gemConfigInfo.IconPath, null);
          ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(gemConfigInfo.itemID);
          if (itemInfo != null) {
            BuilderFactory.Instance.HandyBuild(gemFrame, Utils.GetQualityImagePath(itemInfo.Quality), null);
          }
          // The level text is blank at level 0 or below and for a level-1 gem that GemManager
          // reports as new; otherwise level 3 shows "+3".
          if (gemItemVO.gemData.Level <= 0 || (gemItemVO.gemData.Level == 1 && GemManager.Instance.IsNewGem(gemItemVO.gemData.ConfigId))) {
            gemLevel.text = string.Empty;
          }
          else {
            gemLevel.text = "+" + gemItemVO.gemData.Level.ToString();
          }
          // HaveBenefitScoreBetter looks only at spare gems, while CanUpgrade looks only at the
          // gem in this slot.
          NGUITools.SetActive(redPoint, gemItemVO.HaveBenefitScoreBetter() || CanUpgrade(gemItemVO));
        }
      }
    }

    bool CanUpgrade(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVo) {
      AvalonArtifactManager artifactManager = AvalonArtifactManager.GetInstance(AvalonType.Gem);
      return artifactManager.CanUpgrade(gemItemVo.gemData.ConfigId, gemItemVo.gemData);
    }

    string GetGemTypeSpriteByType(GemConstant.GemType gemType) {
      string spriteName = string.Empty;
      int type = (int)gemType;
      if (type == 0) {
        return string.Empty;
      }
      // Type 0 has no sprite and leaves the name empty; other types are offset by 2, so type 1
      // gives icon_gem_empty_slot_3.
      type += 2;
      spriteName = "icon_gem_empty_slot_" + type;
      return spriteName;
    }

    void OnClick() {
      if (_onClickSlot != null) {
        _onClickSlot(_curGemItemVO);
      }
    }

    /// <summary>
    /// A slot is marked only when the chosen entry has the same slot index and its inventory item
    /// identifier matches the uid and itemId of the equipment row this slot belongs to.
    /// </summary>
    public void SetSelected(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVo, long uid, long itemId) {
      NGUITools.SetActive(selectObj, gemItemVo != null && _curGemItemVO != null && gemItemVo.slotIndex == _curGemItemVO.slotIndex  && gemItemVo.inventoryItemData.identifier.uid == uid && gemItemVo.inventoryItemData.identifier.itemId == itemId);
    }
}
