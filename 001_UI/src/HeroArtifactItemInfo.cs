/*
 * Detail panel for the selected artifact: icon, subscript image, tier label, benefits, and the
 * equip/remove/replace, decompose and enhance buttons. SetData is its only entry point, and it
 * redraws everything from the given data each time.
 */
using UnityEngine;

public class HeroArtifactItemInfo : MonoBehaviour
{
    public ItemStaticInfoComponent itemComponent;

    public UITexture subscriptTexture;
    public UILabel stageLabel;

    public LoadPrefabPool benefitsLoad;

    public UILabel bigHandleStateBtnLabel;
    public UIWidget bigHandleStateBtnTweenTarget;
    public UIButton bigHandleStateBtn;

    public UIButton decomposeBtn;

    public UILabel enhanceBtnLabel;
    public UISprite enhanceBtnRedPointSprite;

    private HeroArtifactDataVO _dataVO;

    public void SetData(HeroArtifactDataVO dataVO)
    {
        _dataVO = dataVO;
        itemComponent.SetData(dataVO.HeroArtifactInfo.itemInternalId);
        BuilderFactory.Instance.Build(subscriptTexture, dataVO.HeroArtifactInfo.SubscriptImage);
        
        // Inserts the stage from the resolved config into the localized tier text.
        stageLabel.text = Utils.XLAT("help_weapon_quality_tier", 0, dataVO.HeroArtifactInfo.stage);

        UpdateBenefits(dataVO.HeroArtifactInfo.benefits);
        UpdateButton(dataVO);
    }

    private void UpdateBenefits(Benefits benefits)
    {
        // Reuses a single pooled benefits view on each call.
        EquipmentLordBenefitsInfo benefitsInfo = benefitsLoad.GetSpawnCount<EquipmentLordBenefitsInfo>();
        benefitsInfo.SetData(benefits);
    }

    private void UpdateButton(HeroArtifactDataVO dataVO)
    {
        // The default palette is set on every call because a previous remove state may have left
        // the remove palette.
        bigHandleStateBtnTweenTarget.color = new Color(56 / 255f, 187 / 255f, 252 / 255f);
        bigHandleStateBtn.defaultColor = new Color(56 / 255f, 187 / 255f, 252 / 255f);
        bigHandleStateBtn.pressed = new Color(37 / 255f, 128 / 255f, 173 / 255f);
        bigHandleStateBtn.hover = new Color(37 / 255f, 128 / 255f, 173 / 255f);
        // CanHandleState runs its database lookups again on each read; here it is evaluated twice.
        switch (dataVO.CanHandleState)
        {
            case EquipmentLordDataVO.HandleState.equip:
                bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_equip_button");
                break;
            case EquipmentLordDataVO.HandleState.remove:
                bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_remove_button");
                break;
            case EquipmentLordDataVO.HandleState.replace:
                bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_switch_button");
                break;
            default:
                break;
        }
        // Only the remove action switches to the alternate palette; equip and replace keep the
        // default.
        if (dataVO.CanHandleState == EquipmentLordDataVO.HandleState.remove)
        {
            bigHandleStateBtnTweenTarget.color = new Color(251 / 255f, 21 / 255f, 6 / 255f);
            bigHandleStateBtn.defaultColor = new Color(251 / 255f, 21 / 255f, 6 / 255f);
            bigHandleStateBtn.pressed = new Color(173 / 255f, 33 / 255f, 11 / 255f);
            bigHandleStateBtn.hover = new Color(173 / 255f, 33 / 255f, 11 / 255f);
        }

        // Equipped artifacts cannot be decomposed.
        decomposeBtn.isEnabled = !dataVO.IsEquiped;
        if (dataVO.IsEnhancedToMax)
        {
            enhanceBtnLabel.text = Utils.XLAT("event_equipment_enhance_max");
        }
        else
        {
            enhanceBtnLabel.text = Utils.XLAT("hero_weapon_upgrade_button");
        }
        // The red point follows CanEnhance, which is always false at max level.
        NGUITools.SetActive(enhanceBtnRedPointSprite.gameObject, dataVO.CanEnhance);
    }

}
