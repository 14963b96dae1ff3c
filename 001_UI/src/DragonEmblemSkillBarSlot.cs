/*
 * Draws one skill-bar slot. SetData stores the slot's usability, index, skill id and click
 * callback, looks up the skill's config, and shows a lock message, the skill's icon, name and
 * level, or an empty placeholder icon. OnClick hands the stored values back to the dialog, and
 * SetSelect compares them to decide the highlight. A second button opens the skill configuration
 * dialog at the tab for this slot's usability.
 */
using DB;
using UI;
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

public class DragonEmblemSkillBarSlot : MonoBehaviour
{
    const string TEXTURE_PATH = "Texture/Dragon/";

    public UITexture iconTexture;
    public UILabel extraLabel;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UITexture emptyIconTexture;
    public GameObject hintLabelObj;

    public GameObject lockObj;
    public UILabel localLabel;

    public DragonEmblemSlot emblemSlot;
    public GameObject selectObj;
    private long _uid;
    private string _usability;
    private int _slotIndex;
    private long _skill_id;
    private System.Action<string, int, long> _onClickSkillBarSlot;

    /// <summary>
    /// Null when skill_id has no skill config, in which case the group info is left null too.
    /// </summary>
    private ConfigDragonSkillMainInfo _dragonSkillMainInfo;
    private ConfigDragonSkillGroupInfo _dragonSkillGroupInfo;

    public void SetData(long uid, string usability, int slotIndex, long skill_id, System.Action<string, int, long> onClickSkillBarSlot)
    {
        _uid = uid;
        _usability = usability;
        _slotIndex = slotIndex;
        _skill_id = skill_id;
        _onClickSkillBarSlot = onClickSkillBarSlot;
        _dragonSkillMainInfo = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(skill_id);
        _dragonSkillGroupInfo = _dragonSkillMainInfo != null ? ConfigManager.inst.DB_ConfigDragonSkillGroup.GetDragonSkillGroupInfo(_dragonSkillMainInfo.group_id) : null;
        // Of the objects toggled below, exactly one state shows: locked (lock object only), a
        // skill (icon, name and level) or empty (placeholder icon and hint).
        bool isLocked = DragonEmblemManager.Instance.IsLocked(slotIndex);
        NGUITools.SetActive(lockObj, isLocked);
        NGUITools.SetActive(iconTexture.gameObject, !isLocked && _dragonSkillMainInfo != null);
        NGUITools.SetActive(nameLabel.gameObject, !isLocked && _dragonSkillMainInfo != null);
        NGUITools.SetActive(levelLabel.gameObject, !isLocked && _dragonSkillMainInfo != null);
        NGUITools.SetActive(emptyIconTexture.gameObject, !isLocked && _dragonSkillMainInfo == null);
        NGUITools.SetActive(hintLabelObj, !isLocked && _dragonSkillMainInfo == null);
        int extraLevel = 0;
        if (_dragonSkillMainInfo != null)
        {
            extraLevel = DBManager.inst.DB_Artifact.GetExtarLevel(uid, _dragonSkillMainInfo.group_id);
        }
        // The extra level from DB_Artifact shows as "+n" only when it is above 0; a value of 2
        // gives "+2", and 0 leaves the label blank.
        extraLabel.text = extraLevel > 0 ? ("+" + extraLevel) : string.Empty;
        if (!isLocked)
        {
            if (_dragonSkillMainInfo != null)
            {
                BuilderFactory.Instance.HandyBuild(iconTexture, _dragonSkillGroupInfo.IconPath);
                nameLabel.text = Utils.XLAT(_dragonSkillGroupInfo.localization_name);
                // The localized level text is wrapped in parentheses and used as the format
                // string, with the skill level as its argument.
                levelLabel.text = string.Format("(" + Utils.XLAT("event_dragon_skill_level") + ")", _dragonSkillMainInfo.level);
            }
            else
            {
                // The placeholder path is TEXTURE_PATH plus an icon name chosen per usability.
                BuilderFactory.Instance.HandyBuild(emptyIconTexture, TEXTURE_PATH + GetEmptyIconPath(_usability));
            }
        }
        else
        {
            // Same unlock-level message that the dialog shows as a toast when a locked slot is
            // clicked.
            int unlockLevel = ConfigManager.inst.DB_ConfigDragon.GetSlotUnlockLevel(slotIndex);
            Dictionary<string, string> para = new Dictionary<string, string>();
            para["num"] = unlockLevel.ToString();
            string message = I2.Loc.ScriptLocalization.GetWithPara("toast_dragon_skill_slot_locked", para, true);
            localLabel.text = message;
        }
        // The emblem slot is set in every state and gets no click callback.
        emblemSlot.SetData(isLocked, slotIndex, skill_id, null);
    }

    /// <summary>
    /// Unknown usability strings return an empty name, which leaves the path as TEXTURE_PATH alone.
    /// </summary>
    private string GetEmptyIconPath(string type)
    {
        switch (type)
        {
            case "attack":
                return "icon_dragon_skill_attack_new";
            case "defend":
                return "icon_dragon_skill_defense_1";
            case "gather":
                return "icon_dragon_skill_gather_1";
            case "attack_monster":
                return "icon_dragon_skill_monster_1";

        }
        return string.Empty;
    }

    private void OnClick()
    {
        // Passes back the values stored by the last SetData; with no callback the click is
        // ignored.
        if (null != _onClickSkillBarSlot)
        {
            _onClickSkillBarSlot.Invoke(_usability, _slotIndex, _skill_id);
        }
    }

    public void OnClickSkillBarSlotSkill()
    {
        DragonSkillConfigDialog.Parameter parameter = new DragonSkillConfigDialog.Parameter();
        // An unknown usability gives tab index -1.
        parameter.tabIndex = GetIndexByUsability(_usability);
        UIManager.inst.OpenDlg("Dragon/DragonSkillConfigDialog", parameter, true, true, true);
    }

    private int GetIndexByUsability(string usability)
    {
        switch (usability)
        {
            case "attack":
                return 0;
            case "defend":
                return 1;
            case "gather":
                return 2;
            case "attack_monster":
                return 3;
            default:
                return -1;
        }
    }

    public void SetSelect(string usability, int slotIndex)
    {
        // The slot is highlighted only when both usability and index match what SetData stored, so
        // a slot built for another tab never shows as selected.
        bool select = _usability == usability && _slotIndex == slotIndex;
        NGUITools.SetActive(selectObj, select);
    }
}
