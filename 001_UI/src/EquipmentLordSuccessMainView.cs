/*
 * Fills the result card shown after a forge or enhance: quality frame, icon, enhance level, name,
 * hero-level requirement, effect objects and attributes. It then sets the title and button text by
 * success type. dataVO must have an inventory item, because its enhance level is read directly. On
 * a forge, the button text follows CanHandleState, matching the action that
 * EquipmentLordSuccessPopup.OnClickBtn takes through HandleEquipRemoveReplaceState.
 */
using UnityEngine;
using UI;

public class EquipmentLordSuccessMainView : MonoBehaviour
{
    public UILabel titleLabel;
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel levelLabel;
    public UILabel nameLabel;
    public UILabel levelRequireLabel;
    public GameObject forgeEffectObj;
    public GameObject enhanceEffectObj;
    public EquipmentLordInfoAttribute infoAttribute;
    public UILabel btnLabel;

    public void SetData(EquipmentLordSuccessType successType
        ,EquipmentLordDataVO dataVO
        ,bool gemSlotPlusObjActive
        ,bool gemSlotCanClick
        , System.Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickGemSlotHandler)
    {
        BuilderFactory.Instance.Build(frameTexture, dataVO.equipmentInfo.QualityImagePath, null);
        BuilderFactory.Instance.Build(iconTexture, dataVO.itemInfo.ImagePath, null);
        // At level 0 the level label is hidden and the name has no suffix. At level 3 both show
        // "+3", for example the name "X+3".
        int enhanced = (int)dataVO.inventoryItemData.enhanced;
        NGUITools.SetActive(levelLabel.gameObject, enhanced > 0);
        levelLabel.text = "+" + enhanced.ToString();
        nameLabel.text = dataVO.itemInfo.LocName + (enhanced > 0 ? "+" + enhanced.ToString() : string.Empty);
        Utils.SetItemNormalName(nameLabel, dataVO.itemInfo.Quality);
        // An NGUI color prefix that turns the requirement red when the hero is below the minimum
        // level.
        string color = dataVO.equipmentInfo.heroLevelMin <= PlayerData.inst.heroData.level ? string.Empty : "[FF0000]";
        string requireLevel = Utils.XLAT("forge_equip_requirement");  
        levelRequireLabel.text = color + string.Format(requireLevel, dataVO.equipmentInfo.heroLevelMin);
        // Only the effect that matches the success type is shown.
        NGUITools.SetActive(forgeEffectObj, EquipmentLordSuccessType.ForgeSuccess == successType);
        NGUITools.SetActive(enhanceEffectObj, EquipmentLordSuccessType.EnhanceSuccess == successType);
        infoAttribute.SetData(dataVO, gemSlotPlusObjActive, gemSlotCanClick, onClickGemSlotHandler);

        // Success types not listed here leave the title and button text as they were.
        switch (successType)
        {
            case EquipmentLordSuccessType.EnhanceSuccess:
                {
                    titleLabel.text = Utils.XLAT("equipment_enhance_success_title");
                    btnLabel.text = Utils.XLAT("id_okay");
                }
                break;
            case EquipmentLordSuccessType.ForgeSuccess:
                {
                    titleLabel.text = Utils.XLAT("equipment_forge_success_title");
                    if(EquipmentLordDataVO.HandleState.equip == dataVO.CanHandleState)
                    {
                        btnLabel.text = Utils.XLAT("equipment_storage_equip_button");
                    }
                    else if(EquipmentLordDataVO.HandleState.replace == dataVO.CanHandleState)
                    {
                        btnLabel.text = Utils.XLAT("equipment_storage_switch_button");
                    }
                    else
                    {
                        btnLabel.text = Utils.XLAT("id_okay");
                    }
                }
                break;
        }
    }
}
