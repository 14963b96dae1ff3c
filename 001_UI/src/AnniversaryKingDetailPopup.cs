/*
 * Shows the troop details of one anniversary slot and lets the player start a challenge against
 * it. OnOpen copies the slot data, main info, slot index and index from its Parameter, then
 * UpdateUI fills the labels and the icon. A named player's own values are shown, while other slots
 * show an anonymous icon with count and power summed from the main info's units. OnChallenge
 * checks the event time and stronghold level, closes this popup and opens the march dialog with
 * the stored indexes.
 */
using DB;
using I2.Loc;
using System.Collections.Generic;
using UI;

public class AnniversaryKingDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public AnniversaryManager.AnniversarySlotData slotData;
        public AnniversaryChampionMainInfo mainInfo;
        public int slotIndex;
        public long index = -1L;
    }
    private AnniversaryManager.AnniversarySlotData _slotData;

    public UILabel title;

    public UIButton challengeBt;
    public UILabel playerName;
    public UILabel troopCount;
    public UILabel troopPower;
    public UITexture playerIcon;
    public int _slotIndex;
    private AnniversaryChampionMainInfo _mainInfo;
    private long _index = -1;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Expects a Parameter; UpdateUI reads every field copied here, so they must be set before
        // it runs.
        Parameter para = orgParam as Parameter;
        _slotData = para.slotData;
        _mainInfo = para.mainInfo;
        _slotIndex = para.slotIndex;
        _index = para.index;
        UpdateUI();
    }

    private void UpdateUI()
    {
        long aiLordUid = 6000000000;
        // Null slot data, or a Uid at or above aiLordUid, takes the anonymous branch.
        if (_slotData != null && _slotData.Uid < aiLordUid)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("0", _slotData.Name);
            title.text = ScriptLocalization.GetWithPara("id_uppercase_troop_details", param);

            playerName.text = _slotData.Name;
            string path = UserData.GetPortraitIconPath(_slotData.Portrait);
            CustomIconLoader.Instance.requestCustomIcon(playerIcon, path, _slotData.Icon);
            LordTitlePayload.Instance.ApplyUserAvator(playerIcon, _slotData.LordTitleId);
            troopCount.text = _slotData.TroopCount.ToString();
            troopPower.text = Utils.FormatThousands(_slotData.TroopPower.ToString());
        }
        else
        {
            BuilderFactory.Instance.HandyBuild(playerIcon, "Texture/Hero/Portrait_Icon/player_anonymous", null);
            title.text = playerName.text = ScriptLocalization.Get("id_mysterious_troops_name",true);

            // _mainInfo must be non-null here. For example, 10 units of power 5 plus 3 of power 20
            // give count 13 and power 110.
            List<UnitGroup.UnitRecord> units = _mainInfo.Units.GetUnitList();
            int count = 0;
            int troopPowerVal = 0;
            for (int i = 0; i < units.Count; i++)
            {
                count += units[i].value;
                var unitInternalData = ConfigManager.inst.DB_Unit_Statistics.GetData(units[i].internalId);
                troopPowerVal += (unitInternalData.Power * units[i].value);
            }
            troopCount.text = count.ToString();
            troopPower.text = Utils.FormatThousands(troopPowerVal.ToString());
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Releases the icon that BuilderFactory may have built in the anonymous branch.
        BuilderFactory.Instance.Release(playerIcon);
    }

    public void OnChallenge()
    {
        if (!CanChallenge())
        {
            return;
        }
        // The stored slot index and index are passed unchanged to the march dialog.
        OnCloseHandler();
        AnniversarySendMarchDlg.Parameter param  = new AnniversarySendMarchDlg.Parameter();
        param.isChangellen = true;
        param.slotIndex = _slotIndex;
        param.index = _index;
        UIManager.inst.OpenDlg("Anniversary/AnniversarySendMarchDlg", param, true, true, true);
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }


    // 检查自己是否可以挑战，主城要6级才行
    private bool CanChallenge()
    {
        // Once the event end time has passed, no challenge is allowed, whatever the stronghold
        // level.
        if(AnniversaryManager.Instance.EndTime<NetServerTime.inst.ServerTimestamp)
        {
            return false;
        }
      return PlayerData.inst.CityData.mStronghold.mLevel >= 6;
    }
}
