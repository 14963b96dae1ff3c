/*
 * Shows the from/to preview for enhancing an owned item by one level and switches between two
 * panels: required resources and detailed enhance info. SetData fills the preview and marks both
 * panels dirty. UpdateRequire and UpdateInfo each show their own panel and hide the other, but
 * rebuild its contents only when it is dirty, so switching tabs reuses what was already built.
 */
using System;
using UnityEngine;

public class EquipmentLordEnhanceMainView : MonoBehaviour {

    public UITexture fromFrameTexture;
    public UITexture fromIconTexture;
    public UILabel fromNameLabel;
    public UILabel fromLevelLabel;
    public UITexture toFrameTexture;
    public UITexture toIconTexture;
    public UILabel toNameLabel;
    public UILabel toLevelLabel;
    public UILabel levelRequireLabel;
    public UIButtonBar tab;
    public GameObject requireObj;
    public RequireResourceComponent require;
    public UIScrollView requireScrollView;
    public EquipmentLordEnhanceInfo enhanceInfo;

    private EquipmentLordDataVO _dataVO;
    /// <summary>
    /// 注：避免无谓的刷新，将调用放到UpdateRequire和UpdateInfo处统一执行
    /// </summary>
    private bool _updateRequire = true;
    private bool _updateInfo = true;

    public void SetData (EquipmentLordDataVO dataVO) {
        _dataVO = dataVO;
        _updateRequire = true;
        _updateInfo = true;
        BuilderFactory.Instance.Build(fromFrameTexture, dataVO.equipmentInfo.QualityImagePath);
        BuilderFactory.Instance.Build(fromIconTexture, dataVO.itemInfo.ImagePath);
        // Reads inventoryItemData, so only owned items can be shown here. The level tag and name
        // suffix appear only above +0; for example, enhanced 3 shows "+3", and the target shows
        // "+4".
        var fromLevel = (int)dataVO.inventoryItemData.enhanced;
        NGUITools.SetActive(fromLevelLabel.gameObject, fromLevel > 0);
        fromLevelLabel.text = "+" + fromLevel.ToString();
        fromNameLabel.text = dataVO.itemInfo.LocName + (fromLevel > 0 ? ("+" + fromLevel.ToString()) : string.Empty);
        Utils.SetItemNormalName(fromNameLabel, dataVO.itemInfo.Quality);
        BuilderFactory.Instance.Build(toFrameTexture, dataVO.equipmentInfo.QualityImagePath);
        BuilderFactory.Instance.Build(toIconTexture, dataVO.itemInfo.ImagePath);
        var toLevel = (int)dataVO.inventoryItemData.enhanced + 1;
        NGUITools.SetActive(toLevelLabel.gameObject, toLevel > 0);
        toLevelLabel.text = "+" + toLevel.ToString();
        toNameLabel.text = dataVO.itemInfo.LocName + (toLevel > 0 ? ("+" + toLevel.ToString()) : string.Empty);
        Utils.SetItemNormalName(toNameLabel, dataVO.itemInfo.Quality);
        // The requirement text gets a color tag prefix when the hero's level is below the
        // equipment's minimum hero level, and no prefix otherwise.
        var color = dataVO.equipmentInfo.heroLevelMin <= PlayerData.inst.heroData.level ? string.Empty : "[FF0000]";
        var format = Utils.XLAT("forge_equip_requirement");
        levelRequireLabel.text = color + string.Format(format, dataVO.equipmentInfo.heroLevelMin) ;
    }

    public void UpdateRequire(bool isForce = false) {
        NGUITools.SetActive(requireObj, true);
        NGUITools.SetActive(enhanceInfo.gameObject, false);
        // isForce lets item changes rebuild the resource list even when it has already been built.
        if (!_updateRequire && !isForce) {
            return;
        }
        _updateRequire = false;
        // Costs are taken from the next level's row, not the current one.
        require.SetData(_dataVO.GetNeedResource(_dataVO.nextLevelPropertyInfo));
        requireScrollView.ResetPosition();
    }

    public void UpdateInfo(Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickGemSlotHandler) {
        NGUITools.SetActive(requireObj, false);
        NGUITools.SetActive(enhanceInfo.gameObject, true);
        // There is no force option here, so the info panel is built once per SetData.
        if (!_updateInfo) {
            return;
        }
        _updateInfo = false;
        enhanceInfo.SetData(_dataVO, onClickGemSlotHandler);
    }
}
