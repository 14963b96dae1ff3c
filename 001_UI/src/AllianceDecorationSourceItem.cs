/*
 * One row of the decoration source popup: it labels how a decoration is obtained and sends its
 * button to that source. Two source types are handled, an IAP package and an activity, and the
 * activity sources handled are the alliance competition and the 1v1 event. The owning popup's ID
 * is kept so that a successful jump, or a package that is not on sale, can close the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UI;
using DB;

public class AllianceDecorationSourceItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _buttonLabel;
    [SerializeField]
    private UILabel _sourceMsg;

    private AllianceDisplayMainInfo _info;
    /// <summary>
    /// ID of the popup that owns this row, passed to ClosePopup.
    /// </summary>
    private int _parentID;

    public void SetData(AllianceDisplayMainInfo info, int parentID)
    {
        _parentID = parentID;

        _info = info;
        RemoveEventHandler();
        AddEventHandler();
        // Texts are set only for the source types and sources listed here; for any other, the
        // labels keep whatever they held before.
        if (info.source_type == "iap_package")
        {
            _buttonLabel.text = ScriptLocalization.Get("alliance_decoration_purchase_package_button", true);
            _sourceMsg.text = ScriptLocalization.Get(info.source_description, true);
        }
        else if (info.source_type == "activity")
        {
            _buttonLabel.text = ScriptLocalization.Get("alliance_decoration_go_event_button", true);
            // The description's placeholder "0" is filled with the localized activity name.
            if (_info.source == "alliance_competition")
            {
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("0", Utils.XLAT("alliance_warfare_name"));
                _sourceMsg.text = ScriptLocalization.GetWithPara(info.source_description, para, true);
            }

            if (_info.source == "ava_1v1")
            {
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("0", Utils.XLAT(Alliance1v1ActivityUIData.LocalActivityName));
                _sourceMsg.text = ScriptLocalization.GetWithPara(info.source_description, para, true);
            }
        }
    }

    public void ClearData()
    {
        _info = null;
    }

    public void OnBtnClick()
    {
        if (_info.source_type == "iap_package")
        {
            // For IAP sources, source holds the package group id. A missing group shows a
            // not-on-sale toast and closes the popup; a group that is found opens the store and
            // leaves the popup open.
            IAPPackageGroupInfo groupInfo = ConfigManager.inst.DB_IAPPackageGroup.Get(_info.source);
            OperationTrace.TraceClickGetMoreButton(this.name);
            if (groupInfo == null)
            {
                UIManager.inst.toast.Show(ScriptLocalization.Get("toast_not_oon_sale",true), null, 3f, true);
                UIManager.inst.ClosePopup(_parentID);
            }
            else
            {
                Utils.ShowIAPStore(new IAPStoreDialog.Parameter() { groupId = groupInfo.internalId.ToString() });
            }
        }
        else if (_info.source_type == "activity")
        {
            if (_info.source == "alliance_competition")
            {
                // The alliance war dialog opens only while PeakednessBattle is not open and
                // alliance war data exists; otherwise an event-not-open toast is shown.
                if(!ActivityManager.Instance.PeakednessBattle.IsOpend && !ActivityManager.Instance.allianceWar.IsEmpty())
                {
                    long actid = PlayerData.inst.userData.AcAllianceId;
                    // Blocked only when the player has neither alliance data nor an AcAllianceId.
                    if (PlayerData.inst.allianceData == null && actid == 0)
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_no_alliance"), null, 3f, false);
                    }
                    else
                    {
                        AllianceMemberData myMD = PlayerData.inst.allianceData != null ? PlayerData.inst.allianceData.GetSelfMemberData() : null;
                        // A member whose join time falls between the war's match start and close
                        // time is refused with a toast. Without alliance data myMD is null, so a
                        // player known only by AcAllianceId skips this check.
                        if (myMD != null && !ActivityManager.Instance.allianceWar.IsEmpty() &&
                            myMD.joinTime >= ActivityManager.Instance.allianceWar.MatchStartTime &&
                            myMD.joinTime <= ActivityManager.Instance.allianceWar.CloseTime)
                        {
                            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_new_member"), null, 3f, false);

                            return;
                        }

                        AllianceWarMainDlg.Parameter info = new AllianceWarMainDlg.Parameter();
                        info.allianceWarData = ActivityManager.Instance.allianceWar;
                        UIManager.inst.OpenDlg("Alliance/AllianceWarDlg", info);

                        UIManager.inst.ClosePopup(_parentID);
                    }
                }
                else
                {
                    UIManager.inst.toast.Show(ScriptLocalization.Get("toast_event_not_open", true), null, 3f, true);
                }
            }
            else if (_info.source == "ava_1v1")
            {
                // The 1v1 event needs an alliance, an open event config and the "is_ava" switch,
                // checked in that order; each failure ends with a toast.
                if(PlayerData.inst.allianceId <= 0)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_no_alliance"), null, 3f, true);
                    return;
                }
                if (!ActivityManager.Instance.alliance1v1Data.ConfigData.IsOpen || !SwitchManager.Instance.GetSwitch("is_ava"))
                {
                    UIManager.inst.toast.Show(Utils.XLAT("event_not_open_yet_name"), null, 3f, true);
                    return;
                }
                UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ActivityMainDlg");
                UIManager.inst.ClosePopup(_parentID);
            }
        }
    }

    private void AddEventHandler()
    {

    }

    private void RemoveEventHandler()
    {

    }
}
