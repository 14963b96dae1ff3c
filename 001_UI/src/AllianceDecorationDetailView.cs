/*
 * Shows details and action buttons for one alliance decoration group, or for the default
 * appearance when given null. SetData picks the labels, and decides which of the default,
 * activate, activating and gain buttons are visible based on whether the decoration is active.
 * Activation requests go to AllianceDecorationPayload only for the alliance leader.
 */
using UnityEngine;
using UI;
using I2.Loc;
using DB;

public class AllianceDecorationDetailView : MonoBehaviour
{
    [SerializeField]
    UILabel _labelItemName;
    [SerializeField]
    UILabel _labelItemDescription;
    [SerializeField]
    UIButton _buttonActive;
    [SerializeField]
    UIButton _buttonDefault;
    [SerializeField]
    UIButton _buttonActivating;
    [SerializeField]
    UIButton _buttonGain;

    AllianceDisplayGroupInfo _groupInfo;
    long _leftTime;

    public void SetData(AllianceDisplayGroupInfo groupInfo)
    {
        _groupInfo = groupInfo;
        if (_groupInfo == null)
        {
            // The gain button appears only for real decoration groups and never for the default
            // appearance.
            _buttonGain.gameObject.SetActive(false);
        }
        else
        {
            _buttonGain.gameObject.SetActive(true);
        }

        // The activating button is never interactive; it only marks the decoration in use.
        _buttonActivating.isEnabled = false;

        if (_groupInfo == null)
        {
            _labelItemName.text = Utils.XLAT("stronghold_default_appearance_title");
            _labelItemDescription.text = Utils.XLAT("alliance_decoration_default_description");
            // For the default appearance, the default button shows while it is inactive and the
            // activating marker shows while it is active.
            NGUITools.SetActive(_buttonDefault.gameObject, !AllianceDecorationPayload.Instance.IsDefaultDecorationActive());
            NGUITools.SetActive(_buttonActive.gameObject, false);
            NGUITools.SetActive(_buttonActivating.gameObject, AllianceDecorationPayload.Instance.IsDefaultDecorationActive());
            return;
        }

        UpdateUI();
        UpdateButtonStatus();
    }

    public void ClearData()
    {
        _groupInfo = null;
    }

    void UpdateButtonStatus()
    {
        NGUITools.SetActive(_buttonDefault.gameObject, false);
        // With no alliance record for this group, neither the activate button nor the activating
        // marker appears; with a record, exactly one of them shows, depending on whether it is
        // active.
        AllianceDecorationData decoration = DBManager.inst.DB_AllianceDecoration.Get(_groupInfo.internalId);
        if (decoration != null)
        {
            NGUITools.SetActive(_buttonActive.gameObject, !AllianceDecorationPayload.Instance.IsDecorationActive(decoration));
            NGUITools.SetActive(_buttonActivating.gameObject, AllianceDecorationPayload.Instance.IsDecorationActive(decoration));
        }
        else
        {
            NGUITools.SetActive(_buttonActive.gameObject, false);
            NGUITools.SetActive(_buttonActivating.gameObject, false);
        }
    }

    void UpdateUI()
    {
        if (_groupInfo == null)
        {
            return;
        }
        _labelItemName.text = _groupInfo.LocName;
        _labelItemDescription.text = _groupInfo.LocDescription;
    }

    public void OnActiveButtonClick()
    {
        // Members whose title ranks below Leader get a toast, and no request is sent.
        if (IsTitleLow())
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("alliance_can_be_changed_by_leader", true), null, 3f, true);
            return;
        }
        if (_groupInfo != null)
        {
            AllianceDecorationPayload.Instance.ActiveDecoration(_groupInfo.internalId);
        }
        else
        {
            // A null group asks to activate ID 0, which is how this view requests the default
            // appearance.
            AllianceDecorationPayload.Instance.ActiveDecoration(0L);
        }
    }

    bool IsTitleLow()
    {
        bool isLow = false;

        AllianceData allianceData = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        AllianceMemberData memberData = allianceData.members.Get(PlayerData.inst.uid);
        // Titles are compared as numbers, so any value below the Leader value counts as low.
        if (memberData.title < (long)AllianceTitle.Leader)
        {
            isLow = true;
        }

        return isLow;
    }

    public void OoSurceBtnClick()
    {
        AllianceDecorationSourcePopup.Parameter parameter = new AllianceDecorationSourcePopup.Parameter();
        // The get-more popup is opened for this group's internalId.
        parameter.internalId = _groupInfo.internalId;
        UIManager.inst.OpenPopup("Alliance/AllianceDecorationGetMorePopup", parameter);
    }
}
