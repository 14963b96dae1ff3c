/*
 * Dialog where the player reviews troops before an expedition battle and starts it. OnOpen
 * subscribes to the manager's troop and combat events, then requests troop capacity for the level.
 * The reply fills _troops and the totals and draws the dragon panel and one slider per unit. The
 * march button requests combat; the stored result waits while the attack show popup plays with
 * _troops, and when the show ends it opens the war report once. OnClose removes the two manager
 * handlers.
 */
using UnityEngine;
using System.Collections;
using UI;

/// <summary>
/// 远征-编队
/// </summary>
public class ExpeditionMarchAllocDialog : Dialog
{
    /// <summary>
    /// Carries the level ID; without this parameter OnOpen sends no request.
    /// </summary>
    public class Parameter : DialogParameter
    {
        public long LevelID;
    }

    public GameObject _mask;
    public GameObject _dragonCheckImage;
    public UILabel _dragonDescription;
    public GameObject _noDragonGo;
    public GameObject _dragonGo;
    public UITexture _dragonIcon;
    public UILabel _dragonLevel;
    public IconGroup _skillGroup;
    public UITable _troopTable;
    public MerlinTrialsTroopSlider _troopTemplate;
    public UILabel _troopAmount;
    public UILabel _troopPower;

    /// <summary>
    /// Sum of all unit amounts from the capacity reply, shown as the troop total.
    /// </summary>
    private long _totalCapacity;
    private long _totalPower;
    private long _levelID;
    /// <summary>
    /// Maps unit statistics ID to amount from the capacity reply; UpdateTroops looks amounts up by
    /// this ID, and the table is also passed to the attack show as its troops.
    /// </summary>
    private readonly Hashtable _troops = new Hashtable();
    /// <summary>
    /// Holds the combat reply until the attack show ends; cleared once the report is handled.
    /// </summary>
    private Hashtable _battleResult;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        // Subscribing before the request means the reply is caught. Because the events are shared,
        // these handlers also run for any other caller's request while the dialog is open.
        ExpeditionManager.Instance.OnRequestCombat += OnRequestCombatResult;
        ExpeditionManager.Instance.OnRequestGetTroopCapacity += OnReqeustCapacityCallback;

        // A missing or wrong parameter returns after subscribing, so the handlers stay in place
        // until OnClose.
        var param = orgParam as Parameter;
        if (param == null)
            return;

        _levelID = param.LevelID;

        // The template stays hidden and is only cloned once per unit in UpdateTroops.
        _troopTemplate.Type = MarchAllocType.Expedition;
        _troopTemplate.gameObject.SetActive(false);
       
        ExpeditionManager.Instance.RequestGetTroopCapacity(_levelID);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);

        ExpeditionManager.Instance.OnRequestGetTroopCapacity -= OnReqeustCapacityCallback;
        ExpeditionManager.Instance.OnRequestCombat -= OnRequestCombatResult;
        _skillGroup.Clear();
    }

    public override void OnCloseButtonPress()
    {
        OnBackButtonPress();
    }

    public void OnMarchClick()
    {
        // The result arrives through OnRequestCombat; a failed request shows nothing.
        ExpeditionManager.Instance.RequestCombat(_levelID);
    }

    private void OnRequestCombatResult(Hashtable ht)
    {
        _battleResult = ht;
        ShowAnimation();
    }


    private void ShowAnimation()
    {
        // Returns to the previous dialog before opening the attack show popup. Dragon level stays
        // 0 and tendency stays normal unless WithDragon is true and a dragon exists.
        UIManager.inst.BackToPreDlg();
        var dragon = PlayerData.inst.dragonData;
        long dragonLevel = 0;
        DB.DragonData.Tendency tendency = DB.DragonData.Tendency.normal;
        var targetInfo = ConfigManager.inst.DB_Expedition_Main.GetData(_levelID);
        if (ExpeditionManager.Instance.WithDragon && dragon != null)
        {
            dragonLevel = dragon.Level;
            tendency = dragon.tendency;
        }

        var para = new AttackShowPara
        {
            dragon = new DB.DragonInfo { level = dragonLevel, tendency = tendency },
            targetAllianceCode = -1,
            targetLevel = (int)targetInfo.CityLevel,
            targetName = targetInfo.LocName,
            troops = _troops
        };
        // Removing before adding keeps a single ShowResult subscription across repeated combats.
        MagicLadderAttackManager.Instance.onAttackShowTerminate -= ShowResult;
        MagicLadderAttackManager.Instance.onAttackShowTerminate += ShowResult;
        UIManager.inst.OpenPopup("Report/AnniversaryAttackShowPopup", new AnniversaryAttackShowPopup.Parameter
        {
            para = para
        });
    }

    private void ShowResult()
    {
        ShowWarReport();
    }

    private void ShowWarReport()
    {
        if (_battleResult != null)
        {
            // A win value above 0 means victory; a reply with no win key counts as defeat.
            bool isVectory = false;
            if (_battleResult.ContainsKey("win"))
            {
                long win = 0;
                DB.DatabaseTools.UpdateData(_battleResult, "win", ref win);
                isVectory = win > 0;
            }

            // The report popup needs a report entry, and it is skipped while the MerlinTrials war
            // report popup is open.
            if (_battleResult.ContainsKey("report") && !UIManager.inst.IsPopupExist("MerlinTrials/MerlinTrialsWarReportPopup"))
                UIManager.inst.OpenPopup("Expedition/ExpeditionWarReportPopup", new ExpeditionWarReportPopup.Parameter
                {
                    winWar = isVectory,
                    levelID = _levelID,
                    mailData = _battleResult["report"] as Hashtable
                });
            // Cleared whether or not the popup opened, so a later end of the show does not open it
            // again.
            _battleResult = null;
        }
    }

    private void OnReqeustCapacityCallback(TroopCapacity troopCapacity)
    {
        // This method only adds to _troops and only increases _totalCapacity, and Hashtable.Add
        // throws if a unit ID is already present. E.g. amounts of 100 and 50 give a total of 150.
        _totalPower = troopCapacity.Power;

        var itor = troopCapacity.TroopDic.GetEnumerator();
        while (itor.MoveNext())
        {
            var unitID = itor.Current.Key;
            var unitAmount = itor.Current.Value;
            var unitStasInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(unitID);
            _troops.Add(unitStasInfo.ID, unitAmount);
            _totalCapacity += unitAmount;
        }

        UpdateUI();
    }

    private void UpdateUI()
    {
        // The totals are written before the config checks, so they show even when the level or
        // group config is missing.
        _troopAmount.text = _totalCapacity.ToString();
        _troopPower.text = _totalPower.ToString();

        var levelInfo = ConfigManager.inst.DB_Expedition_Main.GetData(_levelID);
        if (levelInfo == null)
        {
            return;
        }

        var groupInfo = ExpeditionManager.Instance.GroupInfo;
        if(groupInfo == null)
        {
            return;
        }

        UpdateDragon(ExpeditionManager.Instance.WithDragon);
        UpdateTroops(levelInfo.PlayerUnitID);
    }

    private void UpdateDragon(bool canUseDragon)
    {
        // When the dragon can't be used, the mask is shown and the check image hidden.
        _mask.SetActive(!canUseDragon);
        _dragonCheckImage.SetActive(canUseDragon);

        var dragon = PlayerData.inst.dragonData;
        _dragonGo.SetActive(dragon != null);
        _noDragonGo.SetActive(dragon == null);

        if(canUseDragon)
        {
            _dragonDescription.text = Utils.XLAT("march_dragon_power_name");
        }
        else
        {
            _dragonDescription.text = Utils.XLAT("event_hero_crucible_march_without_dragon");
        }

        // Without a dragon, the icon falls back to normal tendency and level 1, and the skill
        // icons use the player's uid.
        var tendency = (int)DB.DragonData.Tendency.normal;
        long level = 1;
        long uid = PlayerData.inst.uid;
        if (dragon != null)
        {
            tendency = (int)dragon.tendency;
            level = dragon.Level;
            uid = dragon.Uid;
        }

        var url = DragonUtils.GetDragonIconPath(tendency, level, false);
        BuilderFactory.Instance.HandyBuild(_dragonIcon, url, null, true);
        _dragonLevel.text = level.ToString();
        var status = "attack";
        var list = DragonUtils.GetSkillIconData(status, uid, false);
        _skillGroup.CreateIcon(list);
    }

    private void UpdateTroops(long playerUnitId)
    {
        var itemInfo = ConfigManager.inst.DB_Expedition_PlayerUnit.GetData(playerUnitId);
        if (itemInfo == null)
            return;

        var list = itemInfo.Unit.GetUnitList();
        // Old rows are cleared before cloning so repeated calls don't stack rows; Reposition then
        // lays out the new ones.
        UIUtils.ClearTable(_troopTable);

        for (int i = 0, count = list.Count; i < count; i++)
        {
            var item = NGUITools.AddChild(_troopTable.gameObject, _troopTemplate.gameObject);
            item.SetActive(true);
            var troopItem = item.GetComponent<MerlinTrialsTroopSlider>();
            var unitInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(list[i].internalId);
            // A unit listed in the level's player unit config with no amount from the server shows
            // zero. Unboxing throws if the stored amount is not boxed as long.
            var amount = _troops.ContainsKey(unitInfo.ID) ? (long)_troops[unitInfo.ID] : 0L;
            UpdateTroopItem(troopItem, unitInfo, amount);
        }

        _troopTable.Reposition();
    }

    private void UpdateTroopItem(MerlinTrialsTroopSlider troopItem, Unit_StatisticsInfo unitInfo, long amount)
    {
        // isEnable is set to false, and both the maximum and the current count are set to the
        // amount.
        troopItem.isEnable = false;
        troopItem.troopMaxCount = amount;
        troopItem.troopCount = amount;
        troopItem.troopInfo = unitInfo;
    }
}
