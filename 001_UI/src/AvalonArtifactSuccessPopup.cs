/*
 * Presents a finished craft or upgrade of the manager's current entry and can equip it. The entry
 * is always keyed by AvalonArtifactManager's CurrentInternalID, but its info comes from the
 * Parameter's handbook manager when one is set. The equip button shows only when CanEquip allows.
 * Its click routes by source: the given manager embeds the entry, gems are inlaid through
 * GemManager into the slot the manager holds, and other types embed at the manager's selected or
 * current position. Both handlers are set in OnShow and cleared in OnHide.
 */
using UnityEngine;
using UI;

/// <summary>
/// Shown after crafting or upgrading an artifact, emblem, gem or statue (the manager's current
/// entry); when it is not worn yet and there is a place for it, its equip button sets it there.
/// </summary>
public class AvalonArtifactSuccessPopup : Popup
{
    public UITexture TexIcon;
    public UITexture TexFrame;
    public UILabel LabelTitle;
    public UILabel LabelName;
    public UILabel LabelLevel;
    public UIButton ButtonEquip;
    public UIButton ButtonConfirm;

    public class Parameter : Popup.PopupParameter
    {
        public bool IsCrafting;
        public bool IsEquipped;
        /// <summary>Set for a handbook of its own (statues); else AvalonArtifactManager.Instance answers.</summary>
        public HandbookManager manager;
    }

    private Parameter _param;
    private IHandbookInfo _info;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The fallback parameter has IsCrafting and IsEquipped false and no manager, so the title
        // reads as an upgrade and AvalonArtifactManager answers.
        _param = orgParam as Parameter ?? new Parameter();

        long internalID = AvalonArtifactManager.Instance.CurrentInternalID;
        _info = _param.manager != null ? _param.manager.GetInfo(internalID) : AvalonArtifactManager.Instance.GetInfo(internalID);
        ItemStaticInfo itemInfo = _info.ItemInfo;

        LabelTitle.text = Utils.XLAT(_param.IsCrafting ? "id_forge" : "hero_weapon_upgrade_button");
        LabelName.text = itemInfo.LocName;
        LabelName.color = EquipmentManager.Instance.GetColorWithQuality(itemInfo.Quality);
        DB.GemData gemData = AvalonArtifactManager.Instance.gemData;
        // Gems show the level of the manager's gemData when it is set, and other types show their
        // info's level. A level of 0 leaves the label empty, while 3 shows "+3".
        long level = _info.AvalonType == AvalonType.Gem && gemData != null ? gemData.Level : _info.Level;
        LabelLevel.text = level > 0 ? "+" + level : string.Empty;
        BuilderFactory.Instance.HandyBuild(TexIcon, itemInfo.ImagePath);
        BuilderFactory.Instance.HandyBuild(TexFrame, itemInfo.QualityImagePath);

        NGUITools.SetActive(ButtonEquip.gameObject, CanEquip());
        UIEventListener.Get(ButtonEquip.gameObject).onClick = OnEquipClick;
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnConfirmClick;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        UIEventListener.Get(ButtonEquip.gameObject).onClick = null;
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
    }

    /// <summary>A gem needs the slot the screen offered (CurrentGemSlotItemDataVO).</summary>
    private bool CanEquip()
    {
        if (_param.IsEquipped)
            return false;
        // Only gems served by AvalonArtifactManager need more: both the offered slot and gemData
        // must be set, because OnEquipClick reads both of them.
        if (_param.manager == null && _info.AvalonType == AvalonType.Gem)
            return AvalonArtifactManager.Instance.CurrentGemSlotItemDataVO != null && AvalonArtifactManager.Instance.gemData != null;
        return true;
    }

    private void OnEquipClick(GameObject go)
    {
        AvalonArtifactManager manager = AvalonArtifactManager.Instance;
        if (_param.manager != null)
        {
            _param.manager.RequestEmbed(_info);
        }
        else if (_info.AvalonType == AvalonType.Gem)
        {
            EquipmentGemSlotItemDataVO.GemSlotItemDataVO slot = manager.CurrentGemSlotItemDataVO;
            // Both values are non-null here, since CanEquip required them and the button stays
            // hidden otherwise.
            GemManager.Instance.InlayGem(manager.gemData, slot.inventoryItemData, slot.slotIndex);
        }
        else
        {
            // Emblems name the slot they are shown for by CurrentSelectPos, artifacts by CurrentPos.
            manager.RequestEmbedOrRemove(_info.ItemID, _info.AvalonType == AvalonType.Emblem ? manager.CurrentSelectPos : manager.CurrentPos);
        }
        // The popup closes right after the request is sent, whichever branch ran.
        UIManager.inst.ClosePopup(ID);
    }

    private void OnConfirmClick(GameObject go)
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
