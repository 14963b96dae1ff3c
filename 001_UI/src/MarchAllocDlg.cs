/*
 * Builds one slider for each troop type the city holds, each starting at zero. The dragon toggle
 * starts on when the player has dragon data. Every slider change, and the max button, recounts the
 * chosen total against the total held, and enables the march button only when the total is above
 * zero. The march button collects troop id to count and hands it, with the parameter's type,
 * target and AC flag, to the march system. The dialog closes on any reply. Closing the dialog
 * unhooks and destroys every slider it made.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// The march allocation screen: one slider a troop the city holds (up to the number held) and the dragon's
/// toggle; the march button sends the chosen troops to the target (MarchSystem.StartMarch) and the screen
/// closes on the reply.
/// </summary>
public class MarchAllocDlg : UI.Dialog
{
    public enum MarchType
    {
        startRally = 0,
        joinRally,
        startGveRally,
        joinGveRally,
        startRabRally,
        joinRabRally,
        reinforce, //增兵
        cityAttack, //攻击他人城市
        encampAttack, //攻击他人营地
        gatherAttack, //攻击他人矿点
        fortressReinforce, //增援联盟要塞
        fortressAttack, //攻击他人联盟要塞
        wonderAttack, //攻击他人圣地
        wonderReinforce, //增援联盟圣地
        wonderOccupy, //占领联盟圣地
        templeReinforce,
        templeAttack,
        allianceCityBuild,
        gather, //采集
        encamp, //驻扎
        monsterAttack, //世界野蛮人
        worldBossAttack, //世界野蛮人
        miniWonderAttack, //攻击王冠
        dig, //矿点
        digAttack, //攻击矿点
        merlinTrialsAttack, //攻击沙盘
        wonderAddTroop, //圣地增兵
        wonderTowerAddTroop, //圣殿增兵
        allianceFortressAddTroop, //要塞增兵
        allianceTempleAddTroop, //神殿增兵
        allianceWareHouseAddTroop, //仓库增兵
        allianceSuperMineAddTroop, //超级矿增兵
        alliancePortalAddTroop, //禁地增兵
        allianceHospitalAddTroop, //战地医院增兵
        allianceValhallaAddTroop, //英灵殿增兵
        avaBuildingAddTroop, //联盟对决建筑增兵
    }

    public class Parameter : Dialog.DialogParameter
    {
        public Coordinate location;
        public MarchType marchType;
        public bool isAcMarch;
    }

    public UILabel troopCount;
    public UIGrid listParent;
    public TroopSlider orgTroopSlider;
    public DragonSlider dragonSlider;
    public UIButton marchButton;

    private Parameter _param;
    private List<TroopSlider> _sliders = new List<TroopSlider>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Opening without a Parameter uses a fresh one: the first march type, startRally, and
        // isAcMarch false.
        _param = orgParam as Parameter ?? new Parameter();
        // The template slider stays hidden; every row is a copy of it.
        orgTroopSlider.gameObject.SetActive(false);
        dragonSlider.isSelected = PlayerData.inst.dragonData != null;
        // Monster attacks pass a different key to the dragon slider than every other march type.
        dragonSlider.Refresh(_param.marchType == MarchType.monsterAttack ? "attack_monster" : "attack");
        InitTroopList();
        FreshTroopData();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        for (int i = 0; i < _sliders.Count; i++)
        {
            // Unhooking before destroying stops a dying slider from calling back into this dialog.
            // Clearing the list lets the next OnOpen start empty.
            _sliders[i].onValueChange -= OnTroopCountChanged;
            Destroy(_sliders[i].gameObject);
        }
        _sliders.Clear();
    }

    /// <summary>One slider a troop the city holds (traps stay home), the higher tiers first.</summary>
    private void InitTroopList()
    {
        List<Unit_StatisticsInfo> units = new List<Unit_StatisticsInfo>();
        Dictionary<string, long> troops = PlayerData.inst.playerCityData.cityTroops.troops;
        foreach (KeyValuePair<string, long> troop in troops)
        {
            Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData(troop.Key);
            // A troop id the config table does not know, a trap, or a count of zero or less gets
            // no slider.
            if (info != null && info.Type != "trap" && troop.Value > 0)
                units.Add(info);
        }
        // Sorts the higher Troop_Tier first, and within a tier the lower Priority first. For
        // example, tier 3 priority 2, tier 2 priority 0 and tier 3 priority 1 sort as 3/1, 3/2,
        // 2/0.
        units.Sort((a, b) => a.Troop_Tier == b.Troop_Tier ? a.Priority.CompareTo(b.Priority) : b.Troop_Tier.CompareTo(a.Troop_Tier));
        for (int i = 0; i < units.Count; i++)
        {
            GameObject go = NGUITools.AddChild(listParent.gameObject, orgTroopSlider.gameObject);
            // Because of the 100 offset, names keep three digits up to the 900th row, so their
            // text order follows the sorted order.
            go.name = "troop_" + (100 + i);
            go.SetActive(true);
            TroopSlider slider = go.GetComponent<TroopSlider>();
            slider.troopInfo = units[i];
            // The slider's upper bound is the count the city holds of that troop.
            slider.troopMaxCount = troops[units[i].ID];
            slider.troopCount = 0;
            slider.onValueChange += OnTroopCountChanged;
            _sliders.Add(slider);
        }
        listParent.Reposition();
    }

    private void OnTroopCountChanged(string troopId, long count)
    {
        FreshTroopData();
    }

    private void FreshTroopData()
    {
        long total = 0;
        long max = 0;
        for (int i = 0; i < _sliders.Count; i++)
        {
            total += _sliders[i].troopCount;
            max += _sliders[i].troopMaxCount;
        }
        // For example, 1200 chosen of 5000 held shows both numbers run through FormatThousands,
        // joined by " / ".
        troopCount.text = string.Format("{0} / {1}", Utils.FormatThousands(total.ToString()), Utils.FormatThousands(max.ToString()));
        marchButton.isEnabled = total > 0;
    }

    /// <summary>Every troop goes in full.</summary>
    public void OnMaxClick()
    {
        for (int i = 0; i < _sliders.Count; i++)
            _sliders[i].Max();
        FreshTroopData();
    }

    /// <summary>Only troops with a positive count go in the request.</summary>
    public void OnMarchClick()
    {
        Hashtable troops = new Hashtable();
        for (int i = 0; i < _sliders.Count; i++)
        {
            if (_sliders[i].troopCount > 0)
                troops.Add(_sliders[i].troopInfo.ID, _sliders[i].troopCount);
        }
        // If every slider is at zero, nothing is sent.
        if (troops.Count == 0)
            return;
        GameEngine.Instance.marchSystem.StartMarch(_param.marchType, _param.location, troops, dragonSlider.isSelected, _param.isAcMarch, OnStartMarchCallback);
    }

    private void OnStartMarchCallback(bool result, object orgData)
    {
        // Closes on any reply, whether result is true or false.
        UIManager.inst.CloseDlg();
    }
}
