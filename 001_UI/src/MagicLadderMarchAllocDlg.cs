/*
 * Runs a troop-allocation dialog for the magic energy ladder in two modes: saving a defend lineup,
 * or sending a rob or revenge attack against a rival. OnOpen copies the caller's Parameter into a
 * Data object. OnShow subscribes to data and server events and asks the server for the march
 * capacity, and only the capacity reply triggers UpdateUI. UpdateUI builds one TroopSlider per
 * troop type and seeds their counts from a saved lineup or from a proportional default. Every
 * slider change goes back through OnTroopCountChanged, which clamps the total to the limit and
 * refreshes totals and buttons. A general march path through the confirmation chain and SendMarch
 * sits alongside and dispatches by MarchType.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
/// State is split three ways. param is the caller's request, read after OnOpen. _data holds the
/// derived limits and the per-troop counts that are kept across list rebuilds. panel holds the
/// scene references and the live sliders.
/// </summary>
public class MagicLadderMarchAllocDlg : UI.Dialog
{
    #region data

    /// <summary>
    /// Compared in OnServerExeptionHandler against error numbers that the request manager reports
    /// without its own popup.
    /// </summary>
    private const int ERRNO_MAGIC_ENERGY_LADDER_REVENGE_RIVAL_NOT_FOUND = 4700021;//复仇目标不存在

    private const int MARCH_SLOT_COUNT = 3;

    /// <summary>
    /// Values are numbered from zero in declaration order. Data.dragonType, the confirmation chain
    /// and SendMarch all branch on them, and a value a switch does not list takes its default
    /// branch, so a new member needs each switch checked.
    /// </summary>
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
    }

    /// <summary>
    /// Filled by the opener and read in OnOpen and later handlers. setTroops switches the dialog
    /// into defend-lineup mode; otherwise isRevenge picks between the revenge and rob requests.
    /// </summary>
    public class Parameter : Dialog.DialogParameter
    {
        public Coordinate location;
        public MarchType marchType;
        /// <summary>
        /// An AC march always gets the peace shield warning in ComfirmMarch, and the flag is passed
        /// on to rally, fortress and temple march requests.
        /// </summary>
        public bool isAcMarch;
        public bool isRally;
        public long rallyId;
        public long targetUid;
        public long targetCityId;
        public long bossIndex;
        
        /// <summary>
        /// Shown as a negative change on the HUD spirit counter after a successful monster attack
        /// or GvE rally start.
        /// </summary>
        public int energyCost;
        
        public bool setTroops;
        public bool isRevenge;
        /// <summary>
        /// rivalUID goes into both rob and revenge requests; reportID goes only into revenge
        /// requests.
        /// </summary>
        public long rivalUID;
        public long reportID;

        //set troops
        public System.Action OnSetTroopsHandler;  
        
        //send march
        public System.Action OnSendMarchHandler;  
        
        /// <summary>
        /// A negative value means the caller sets no cap. OnOpen then stores int.MaxValue, so the
        /// server capacity alone decides the limit.
        /// </summary>
        public long desTroopCount = -1;
        public int desLoadCount = -1;
    }

    /// <summary>
    /// Working state derived in OnOpen and refreshed by CalcTroopLimitCount. troops keeps each
    /// troop type's count by ID, so counts survive when InitTroopList destroys and rebuilds the
    /// sliders.
    /// </summary>
    protected class Data
    {
        public class TroopData
        {
            public string troopId;
            public long troopCount;
        }

        public bool isRally;
        public bool isAcMarch;
        public int rallyTimerIndex;

        /// <summary>
        /// The effective cap used by sliders and totals. CalcTroopLimitCount sets it to the smaller
        /// of the server capacity and orgDesTroopCount.
        /// </summary>
        public long maxTroopCount;
        /// <summary>
        /// Starts true, but OnOpen clears it so the first FreshPanel builds the slider list;
        /// PreCheck sets it again.
        /// </summary>
        public bool isInited = true;
        /// <summary>
        /// orgDesTroopCount is the requested cap stored by OnOpen. desTroopCount is recomputed from
        /// it by CalcTroopLimitCount and ends equal to maxTroopCount.
        /// </summary>
        public long orgDesTroopCount = -1;
        public long desTroopCount = -1;

        public long targetUid;
        public long targetCityId;
        public Coordinate targetLocation;
        public long tileOwnerId;
        public long rallyId;
        public long bossIndex;
        public int energyCost;
        public MarchType marchType;

        /// <summary>
        /// Load the march should carry. For gather it is the tile value times resourceSize; for
        /// every other type OnOpen sets int.MaxValue, so load never limits the suggestion.
        /// </summary>
        public long orgDesLoadCount;
        public TileType tileType;

        /// <summary>
        /// Whether the dragon joins the march. It controls whether the dragon's benefits and the
        /// dragon calc option enter the load and speed calculations.
        /// </summary>
        public bool isDragonIn;
        public Dictionary<string, TroopData> troops = new Dictionary<string, TroopData>();

        /// <summary>
        /// Load units per resource point of the target tile, read from game config per tile type.
        /// Missing config falls back to 1, except ore, which falls back to 5, and silver, which
        /// falls back to 20. For an alliance super mine the resource type comes from its building
        /// config, and an unknown mine, config or type gives 1. Example: a food tile of value 200
        /// with food_load 2 gives orgDesLoadCount 400 in OnOpen.
        /// </summary>
        public int resourceSize
        {
            get
            {
                switch (tileType)
                {
                    case TileType.Resource1:
                        {
                            GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("food_load");
                            if (data != null)
                                return data.ValueInt;
                            return 1;
                        }
                    case TileType.Resource2:
                        {
                            GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("wood_load");
                            if (data != null)
                                return data.ValueInt;
                            return 1;
                        }
                    case TileType.Resource3:
                        {
                            GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("ore_load");
                            if (data != null)
                                return data.ValueInt;
                            return 5;
                        }
                    case TileType.Resource4:
                        {
                            GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("silver_load");
                            if (data != null)
                                return data.ValueInt;
                            return 20;
                        }
                    case TileType.PitMine:
                        {
                            GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("abyss_load");
                            if (data != null)
                                return data.ValueInt;
                            return 1;
                        }
                    case TileType.AllianceSuperMine:
                        DB.AllianceSuperMineData superMine = DB.DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(targetLocation);
                        if (superMine == null)
                            return 1;
                        AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(superMine.ConfigId);
                        if (null != staticInfo)
                        {
                            switch (staticInfo.ResourceType)
                            {
                                case "food":
                                    return ConfigManager.inst.DB_GameConfig.GetData("food_load").ValueInt;
                                case "wood":
                                    return ConfigManager.inst.DB_GameConfig.GetData("wood_load").ValueInt;
                                case "ore":
                                    return ConfigManager.inst.DB_GameConfig.GetData("ore_load").ValueInt;
                                case "silver":
                                    return ConfigManager.inst.DB_GameConfig.GetData("silver_load").ValueInt;
                            }
                        }
                        return 1;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Icon for the carried resource, resolved the same way as resourceSize; trading_icon is
        /// the fallback whenever the type cannot be resolved.
        /// </summary>
        public string marchLoadSpriteName
        {
            get
            {
                switch (tileType)
                {
                    case TileType.Resource1:
                        return "food_icon";
                    case TileType.Resource2:
                        return "wood_icon";
                    case TileType.Resource3:
                        return "ore_icon";
                    case TileType.Resource4:
                        return "silver_icon";
                    case TileType.PitMine:
                        return "dragon_fossil_icon";
                    case TileType.AllianceSuperMine:
                        DB.AllianceSuperMineData superMine = DB.DBManager.inst.DB_AllianceSuperMine.GetDataByCoordinate(targetLocation);
                        if (superMine == null)
                            return "trading_icon";
                        AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(superMine.ConfigId);
                        if (null != staticInfo)
                        {
                            switch (staticInfo.ResourceType)
                            {
                                case "food":
                                    return "food_icon";
                                case "wood":
                                    return "wood_icon";
                                case "ore":
                                    return "ore_icon";
                                case "silver":
                                    return "silver_icon";
                            }
                        }
                        return "trading_icon"; 
                    default:
                        return "trading_icon";
                }
            }
        }

        /// <summary>
        /// Groups march types into the four keys of the dragon benefit table: gather, attack,
        /// attack_monster and defend. GvE, RAB, monster and world boss marches count as
        /// attack_monster, reinforce and alliance city build as defend, and every unlisted type as
        /// attack.
        /// </summary>
        public string dragonType
        {
            get
            {
                switch (marchType)
                {
                    case MarchType.gather:
                        return "gather";
                    case MarchType.startRally:
                    case MarchType.joinRally:
                    case MarchType.cityAttack:
                    case MarchType.encampAttack:
                    case MarchType.gatherAttack:
                    case MarchType.fortressReinforce:
                    case MarchType.fortressAttack:
                    case MarchType.wonderAttack:
                    case MarchType.wonderReinforce:
                    case MarchType.wonderOccupy:
                    case MarchType.templeReinforce:
                    case MarchType.templeAttack:
                    case MarchType.encamp:
                    case MarchType.miniWonderAttack:
                    case MarchType.dig:
                    case MarchType.digAttack:
                    case MarchType.wonderAddTroop:
                    case MarchType.wonderTowerAddTroop:
                    case MarchType.allianceFortressAddTroop:
                    case MarchType.allianceTempleAddTroop:
                    case MarchType.allianceWareHouseAddTroop:
                    case MarchType.allianceSuperMineAddTroop:
                    case MarchType.alliancePortalAddTroop:
                    case MarchType.allianceHospitalAddTroop:
                    case MarchType.allianceValhallaAddTroop:
                        return "attack";
                    case MarchType.startGveRally:
                    case MarchType.joinGveRally:
                    case MarchType.startRabRally:
                    case MarchType.joinRabRally:
                    case MarchType.monsterAttack:
                    case MarchType.worldBossAttack:
                        return "attack_monster";
                    case MarchType.reinforce:
                    case MarchType.allianceCityBuild:
                        return "defend";
                    default:
                        return "attack";
                }
            }
        }

        /// <summary>
        /// Maps dragonType to the benefit calculation option used for load and speed. None of the
        /// strings dragonType currently returns reaches the none branch.
        /// </summary>
        public ConfigBenefitCalc.CalcOption calcType
        {
            get
            {
                switch (dragonType)
                {
                    case "gather":
                        return ConfigBenefitCalc.CalcOption.dragonGather;
                    case "attack":
                        return ConfigBenefitCalc.CalcOption.dragonAttack;
                    case "attack_monster":
                        return ConfigBenefitCalc.CalcOption.dragonAttackMonster;
                    case "defend":
                        return ConfigBenefitCalc.CalcOption.dragonDefense;
                    default:
                        return ConfigBenefitCalc.CalcOption.none;
                }
            }
        }

        /// <summary>
        /// Dragon benefit values by property ID for the current dragonType. Any missing link in the
        /// chain yields a new empty dictionary, so callers can test ContainsKey without null
        /// checks; such a dictionary is allocated on every call.
        /// </summary>
        public Dictionary<long, float> benefits
        {
            get
            {
                if (PlayerData.inst.dragonData != null &&
                    PlayerData.inst.dragonData.benefits != null &&
                    PlayerData.inst.dragonData.benefits.datas != null &&
                    PlayerData.inst.dragonData.benefits.datas.ContainsKey(dragonType))
                    return PlayerData.inst.dragonData.benefits.datas[dragonType];
                return new Dictionary<long, float>();
            }
        }
    }

    /// <summary>
    /// Scene references wired in the inspector or by Reset. list holds the TroopSlider clones that
    /// InitTroopList creates, in the same order as _totalTroopList.
    /// </summary>
    [System.Serializable]
    protected class Panel
    {
        public UILabel troopCount;
        public UILabel troopPower;

        public UILabel marchTime2;
        public UIButton BT_march2;
        public UIButton setTroopBtn;

        public DragonSlider dragonSlider;
        /// <summary>
        /// Template cloned for each troop row; it is never added to list itself.
        /// </summary>
        public TroopSlider orgTroopSlider;

        public List<TroopSlider> list = new List<TroopSlider>();

        public Transform listParent;

        public UILabel title;
        public Transform NoTroosText;

        public RallyAllocTimePopup POPUP_SuperRallyTimerSet;
        public RallyAllocTimePopupWithoutSuperRally POPUP_RallyTimerSet;
        public ReinforceAllocPopup POPUP_ReinforceCheck;
        public AddTroopPopup POPUP_AddTroop;
        public UIButton _dragonCheckBox;
        public GameObject hasSlot;

        /// <summary>
        /// Linear search by troop ID; returns null when no slider shows that troop.
        /// </summary>
        public TroopSlider GetTroopSliderById(string troopId)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].troopInfo.ID == troopId)
                {
                    return list[i];
                }
            }
            return null;
        }
    }

    #endregion

    private bool isAddingTroopMarch = false;
    private long maxAddingTroopCount = 0;
    private long maxWonderReinforceCount = 0;

    /// <summary>
    /// Rally waiting times in seconds, from 5 minutes up to 240 minutes. SendMarch indexes this
    /// array with _data.rallyTimerIndex when a rally starts.
    /// </summary>
    public static int[] setTimeSecond = new int[]
        {
             5*60,15*60,30*60,60*60,120*60,240*60,
         };

    private AddTroopPopup.Parameter addTroopParam;
    
    [SerializeField]
    private Panel panel;
    private Data _data = new Data();
    private Parameter param;

    /// <summary>
    /// Capacity last reported by the server. It stays 0 until a getMarchMaxCapacity reply carries a
    /// capacity key.
    /// </summary>
    private long _maxTroopCount;
    
    Dictionary<string, Unit_StatisticsInfo> troopsMap = new Dictionary<string, Unit_StatisticsInfo>();
    /// <summary>
    /// Each building type yields at most one slider, the highest unlocked unit it trains. The
    /// list's size of three is also the threshold InitTroopList uses to detect saved lineups that
    /// lack a type.
    /// </summary>
    List<string> buildingTypes = new List<string>() {"stables","range","barracks" };
    private Dictionary<string, long> troopsCount = new Dictionary<string, long>();
    
    /// <summary>
    /// Toggled by OnSuperRallyCheck and set by SetSuperRallyTimerIndex. When true, a rally start
    /// first shows the gold cost and then sends the flag as 1.
    /// </summary>
    bool _superRallyCheck = false;

    /// <summary>
    /// Troop infos in display order, matching panel.list by index; FreshTroopList relies on that
    /// alignment.
    /// </summary>
    private List<Unit_StatisticsInfo> _totalTroopList = new List<Unit_StatisticsInfo>();

    #region Overrides of Dialog

    /// <summary>
    /// Orders troops by tier from high to low, and within a tier by Priority ascending. Example:
    /// tier 5 priority 2 comes before tier 5 priority 3, and both come before any tier 4 unit. A
    /// null on either side compares as equal.
    /// </summary>
    private static System.Comparison<Unit_StatisticsInfo> TroopSortComparison = delegate (Unit_StatisticsInfo a, Unit_StatisticsInfo b)
        {
            if (a != null && b != null)
                return a.Troop_Tier == b.Troop_Tier ? a.Priority.CompareTo(b.Priority) : b.Troop_Tier.CompareTo(a.Troop_Tier);

            return 0;
        };
    
    /// <summary>
    /// Only copies and derives values; no sliders exist yet, and nothing is shown until the
    /// capacity reply arrives. The cast assumes the caller passed a Parameter.
    /// </summary>
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        param = orgParam as Parameter;

        _data.targetUid = param.targetUid;
        _data.targetCityId = param.targetCityId;
        _data.targetLocation = param.location;
        _data.marchType = param.marchType;
        _data.rallyId = param.rallyId;
        _data.bossIndex = param.bossIndex;
        _data.tileType = TileType.None;
        _data.energyCost = param.energyCost;

        _data.isAcMarch = param.isAcMarch;
        _data.isDragonIn = true;

        // Only gather marches get a finite load target. The tile is looked up on the pit map in
        // pit mode and on the PVP map otherwise. An empty tile leaves tileType None and the load
        // unchanged.
        if (_data.marchType == MarchType.gather)
        {
            TileData tileData = null;
            if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PitMode)
            {
                tileData = PitMapData.MapData.GetReferenceAt(param.location);
            }
            else
            {
                tileData = PVPMapData.MapData.GetReferenceAt(param.location);
            }
            if (tileData != null)
            {
                _data.tileType = tileData.TileType;
                _data.orgDesLoadCount = tileData.Value * _data.resourceSize;
            }
        }
        else
        {
            _data.orgDesLoadCount = int.MaxValue;
        }

        // Both the original and the working cap start from the caller's request, or int.MaxValue
        // when none was given; CalcTroopLimitCount later lowers them to the server capacity.
        if (param.desTroopCount >= 0)
        {
            _data.orgDesTroopCount = _data.desTroopCount = param.desTroopCount;
        }
        else
        {
            _data.orgDesTroopCount = _data.desTroopCount = int.MaxValue;
        }

        // Forces the first FreshPanel to build the slider list.
        _data.isInited = false;
    }

    /// <summary>
    /// Handlers are registered before the capacity request is sent, so the reply reaches
    /// OnGetMaxTroopCountCallback, which then builds the UI. Each subscription made here has a
    /// matching removal in OnHide, and rob and revenge replies share one handler.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        panel.dragonSlider.onDragonSelectedChanged += OnDragonSelectedChanged;
        DB.DBManager.inst.DB_City.onDataChanged += OnCityDataChanged;
        DB.DBManager.inst.DB_Dragon.onDataChanged += OnDragonDataChanged;

        RequestManager.inst.WithOutPopupEvent += OnServerExeptionHandler;
        
        MessageHub.inst.GetPortByAction("magicEnergyLadder:setDefendDetails").AddEvent(SetTroopsCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:revenge").AddEvent(OnSendMarchCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:rob").AddEvent(OnSendMarchCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:getMarchMaxCapacity").AddEvent(OnGetMaxTroopCountCallback);
        
        MessageHub.inst.GetPortByAction("magicEnergyLadder:getMarchMaxCapacity").SendRequest(null, null);
    }

    /// <summary>
    /// Sets the title and which of the two action buttons shows for the current mode, rebuilds the
    /// panel, then picks the starting counts. Defend mode uses the server-stored lineup, or the
    /// proportional default if none is stored. Attack mode reuses the lineup saved by
    /// SaveTroopSetting only if its total fits maxTroopCount. Example: a saved 600 plus 500 against
    /// a limit of 1000 is rejected, and the proportional default is used.
    /// </summary>
    private void UpdateUI()
    {
        // The dragon toggle is disabled, so the player cannot switch the dragon from this dialog.
        panel._dragonCheckBox.isEnabled = false;
        if (param.setTroops)
        {
            panel.title.text = Utils.XLAT("event_uppercase_set_defend_troops");
            panel.setTroopBtn.gameObject.SetActive(true);
            panel.BT_march2.gameObject.SetActive(false);
        }
        else
        {
            if (param.isRevenge)
            {
                panel.title.text = Utils.XLAT("event_revenge_march_title");
            }
            else
            {
                panel.title.text = Utils.XLAT("event_plunder_march_title");
            }
            panel.setTroopBtn.gameObject.SetActive(false);
            panel.BT_march2.gameObject.SetActive(true);
        }

        FreshPanel();
        
        //如果是偷袭，则使用上一次设置的值，如果没有上一次设置值，则使用buff计算后的值
        if (param.setTroops)
        {
            var magicLadderData = DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
            if (magicLadderData == null || magicLadderData.DefendTroops == null)
            {
                OnBoostButtonClick();
            }
            else
            {
                ApplyLastSetTroopData(magicLadderData.DefendTroops);
            }
        }
        else
        {
            bool needUseLastTroop = false;
            string lastSetting = PlayerPrefsEx.GetStringByUid("MagicLadderMarchSetting");
            if (string.IsNullOrEmpty(lastSetting) == false)
            {
                // Values that fail to parse count as 0 toward the saved total.
                Hashtable lastData = Utils.Json2Object(lastSetting, true) as Hashtable;
                if (lastData != null)
                {
                    long count = 0;
                    var it = lastData.GetEnumerator();
                    
                    while (it.MoveNext())
                    {
                        long c;
                        long.TryParse(it.Value.ToString(), out c);
                        count += c;
                    }
                    if (count <= _data.maxTroopCount)//如果休整的兵数量小于或等于当前可用的兵数量，则按休整的配置，否则使用数量上限。
                    {
                        needUseLastTroop = true;
                        ApplyLastSetTroopData(lastData);
                    }
                }
            }
            
            if(needUseLastTroop == false)
            {
                OnBoostButtonClick();
            }
        }
    }
    
    /// <summary>
    /// Receives error numbers reported without the default popup. Only the missing-rival error gets
    /// a toast; every other number is ignored here.
    /// </summary>
    private void OnServerExeptionHandler(long errorNum)
    {
        if(errorNum == ERRNO_MAGIC_ENERGY_LADDER_REVENGE_RIVAL_NOT_FOUND)
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_lock_fail"));
    }

    //关闭弹窗
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        // Undoes every subscription made in OnShow, so a hidden dialog no longer reacts to city,
        // dragon or server events.
        base.OnHide(orgParam);

        panel.dragonSlider.onDragonSelectedChanged -= OnDragonSelectedChanged;
        DB.DBManager.inst.DB_City.onDataChanged -= OnCityDataChanged;
        DB.DBManager.inst.DB_Dragon.onDataChanged -= OnDragonDataChanged;

        RequestManager.inst.WithOutPopupEvent -= OnServerExeptionHandler;
        
        MessageHub.inst.GetPortByAction("magicEnergyLadder:setDefendDetails").RemoveEvent(SetTroopsCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:revenge").RemoveEvent(OnSendMarchCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:rob").RemoveEvent(OnSendMarchCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:getMarchMaxCapacity").RemoveEvent(OnGetMaxTroopCountCallback);
    }

    /// <summary>
    /// Runs UpdateUI on every reply that is a Hashtable, even one without a capacity key. In that
    /// case the previous capacity is kept, which is 0 on first open.
    /// </summary>
    private void OnGetMaxTroopCountCallback(object obj)
    {
        var requestMsg = obj as Hashtable;
        if (requestMsg != null)
        {
            if (requestMsg.ContainsKey("capacity"))
            {
                _maxTroopCount = Utils.TryParseLong(requestMsg, "capacity");
            }
            UpdateUI();
        }
    }

    /// <summary>
    /// Runs only when the opener supplied OnSetTroopsHandler. The handler is invoked before the
    /// toast and before returning to the previous dialog.
    /// </summary>
    private void SetTroopsCallback(object data)
    {
        if (param.OnSetTroopsHandler != null)
        {
            var it = param.OnSetTroopsHandler;
            it();
            
            UIManager.inst.toast.Show(Utils.XLAT("toast_defend_troops_set"), null, 3.0f);
            UIManager.inst.BackToPreDlg();
        }
    }

    /// <summary>
    /// Refuses to send once the ladder is flagged as closed, then picks the request type from
    /// param.isRevenge.
    /// </summary>
    public void OnSendMarchBtnClicked()
    {
        if (MagicLadderManager.Instance.IsClosePushed)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"), null, 3.0f);
            return;
        }
        
        if (param.isRevenge)
        {
            DoRevenge();
        }
        else
        {
            DoRob();
        }
    }

    /// <summary>
    /// Caches the current slider counts in AttackCachedTroops, which InitTroopList reads the next
    /// time an attack dialog opens. Without an OnSendMarchHandler nothing else happens. With one,
    /// the handler runs and the previous dialog returns. The reply is then decoded as a revenge or
    /// rob report, and the attack animation opens.
    /// </summary>
    private void OnSendMarchCallback(object data)
    {
        MagicLadderManager.Instance.AttackCachedTroops = GetSelectedTroops();
        
        if (param.OnSendMarchHandler != null)
        {
            var it = param.OnSendMarchHandler;
            it();
            
            UIManager.inst.BackToPreDlg();
            
            var reportType = param.isRevenge
                                    ? (MagicLadderWarReportPopup.ReportType.Revenge) :
                                  (MagicLadderWarReportPopup.ReportType.Rob);
            MagicLadderManager.Instance.DecodeBattleLog(data as Hashtable, reportType);

            ShowAnimation();
        }
    }

    /// <summary>
    /// Sends the rival, the lineup and the report being avenged. The lineup is written to player
    /// prefs right after the request is issued, without waiting for the reply.
    /// </summary>
    private void DoRevenge()
    {
        Hashtable troops = GetSelectedTroops();
        Hashtable args = new Hashtable();
        args["rival_uid"] = param.rivalUID;
        args["troops"] = troops;
        args["report_id"] = param.reportID;
        
        MessageHub.inst.GetPortByAction("magicEnergyLadder:revenge").SendRequest(args);
        {
            SaveTroopSetting(troops);
        }
    }

    /// <summary>
    /// Same as DoRevenge, but without a report ID.
    /// </summary>
    private void DoRob()
    {
        Hashtable troops = GetSelectedTroops();
        Hashtable args = new Hashtable();
        args["rival_uid"] = param.rivalUID;
        args["troops"] = troops;
        
        MessageHub.inst.GetPortByAction("magicEnergyLadder:rob").SendRequest(args);
        {
            SaveTroopSetting(troops);
        }
    }

    /// <summary>
    /// Stores the lineup as JSON under a per-player key; UpdateUI reads it back to seed attack
    /// lineups.
    /// </summary>
    private void SaveTroopSetting(Hashtable troops)
    {
        var str = Utils.Object2Json(troops);
        PlayerPrefsEx.SetStringByUid("MagicLadderMarchSetting", str);
        PlayerPrefsEx.Save();
    }

    /// <summary>
    /// Includes every slider keyed by troop ID, zero counts included, unlike the parameterless
    /// SendMarch, which filters them out.
    /// </summary>
    private Hashtable GetSelectedTroops()
    {
        var troops = new Hashtable();
        for (int i = 0; i < panel.list.Count; i++)
        {
            troops.Add(panel.list[i].troopInfo.ID, panel.list[i].troopCount);
        }
        
        return troops;
    }

    /// <summary>
    /// Builds the attack show from MagicLadderManager.ReportParam, read after DecodeBattleLog in
    /// OnSendMarchCallback. Without dragon data the level is 0 and the tendency normal. Without a
    /// config row for the rival's rank the sprite is empty.
    /// </summary>
    private void ShowAnimation()
    {
        var rp = MagicLadderManager.Instance.ReportParam;
        var dragon = PlayerData.inst.dragonData;
        long lv = 0;
        DB.DragonData.Tendency tendency = DB.DragonData.Tendency.normal;
        if (dragon != null)
        {
            lv = dragon.Level;
            tendency = dragon.tendency;
        }

        string sprite = string.Empty;
        var data = ConfigManager.inst.DB_MagicEnergyLadder.GetByRank(rp.rivalRank);
        if (data != null)
        {
            sprite = data.spriteName;
        }

        var args = new AttackShowPara()
        {
            dragon = new DB.DragonInfo()
            {
                level = lv, 
                tendency = tendency
            }, 
            targetAllianceCode = -1,
            targetLevel = (int)rp.rivalRank,
            targetName = rp.rivalName, 
            targetSprite = sprite,
            troops = rp.troops,
        };

        UIManager.inst.OpenPopup("MagicLadder/MagicLadderAttackShowPopup", new MagicLadderAttackShowPopup.Parameter()
        {
             para = args,
        });
    }
    
    /// <summary>
    /// Order matters here. The list is built once, and the limit is computed before the sliders
    /// receive their maximum. OnDefaultSuggestSelect then resets the counts, and FreshTroopData
    /// runs again to show them. The final loop sets each slider's targetCount to its own count,
    /// replacing the headroom targets set earlier by FreshLeftTroopCount.
    /// </summary>
    public void FreshPanel()
    {
        if (!_data.isInited)
        {
            InitTroopList();
            PreCheck();
        }

        FreshDragonData();

        CalcTroopLimitCount();
        FreshLeftTroopCount();
        FreshTroopList();
        FreshTroopData();
        FreshButtons();
        OnDefaultSuggestSelect();

        FreshTroopData();

        for (int i = 0; i < panel.list.Count; i++)
        {
            panel.list[i].targetCount = panel.list[i].troopCount;
        }
    }

    /// <summary>
    /// Rebuilds the sliders from scratch. The troop set comes from the stored defend lineup in
    /// defend mode, or from the cached attack lineup otherwise, or from the highest unlocked unit
    /// of every building type when nothing is saved.
    /// </summary>
    public void InitTroopList()
    {
        if (panel.list.Count > 0)
        {
            for (int i = 0; i < panel.list.Count; i++)
            {
                string troopId = panel.list[i].troopInfo.ID;
                if (_data.troops.ContainsKey(troopId))
                {
                    // Existing counts are copied into _data.troops so that FreshTroopList can
                    // restore them on the new sliders; a slider whose ID is not tracked keeps no
                    // count.
                    _data.troops[troopId].troopCount = panel.list[i].troopCount;
                }

                // Handlers are removed before each slider is destroyed; the new clones get fresh
                // handlers further down.
                panel.list[i].onValueChange -= OnTroopCountChanged;
                Destroy(panel.list[i].gameObject);

            }
            panel.list.Clear();
        }

        troopsMap.Clear();
        troopsCount.Clear();
        _totalTroopList.Clear();
        
        List<Unit_StatisticsInfo> allTroop = new List<Unit_StatisticsInfo>();

        var magicLadderData = DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        
        if (param.setTroops)
        {
            //设置防守部队
            if (magicLadderData != null && magicLadderData.DefendTroops != null)
            {
                if (magicLadderData.DefendTroops.Count < buildingTypes.Count)//如果防守部队的存储信息与所有建筑类型(buildingTypes)的信息不匹配，则执行如下计算。
                {
                    // Collects the building type of every saved troop ID found in config; entries
                    // with unknown IDs are skipped.
                    var listType = new List<string>();
                    var ite = magicLadderData.DefendTroops.GetEnumerator();
                    while (ite.MoveNext())
                    {
                        Unit_StatisticsInfo data = ConfigManager.inst.DB_Unit_Statistics.GetData(ite.Key.ToString());
                        if (data != null)
                        {
                            listType.Add(data.FromBuildingType);
                        }
                    }

                    // Each building type with no saved troop gets its highest unlocked unit; a
                    // type with nothing unlocked adds no slider.
                    for (int i = 0; i < buildingTypes.Count; i++)
                    {
                        if (!listType.Contains(buildingTypes[i]))
                        {
                            Unit_StatisticsInfo unitInfo = BarracksManager.Instance.GetMaxUnlockedUnit(buildingTypes[i]);
                            if (unitInfo != null)
                            {
                                allTroop.Add(unitInfo);
                            }
                        }
                    }
                }

                // Each saved troop is shown as the highest unlocked unit of the same building, so
                // a saved lower tier is replaced by the current top unit.
                var it = magicLadderData.DefendTroops.GetEnumerator();
                while (it.MoveNext())
                {
                    Unit_StatisticsInfo StatisticsInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(it.Key.ToString());
                    Unit_StatisticsInfo max = BarracksManager.Instance.GetMaxUnlockedUnit(StatisticsInfo.FromBuildingType);
                    if (StatisticsInfo.ID != max.ID)
                    {
                        StatisticsInfo = max;
                    }

                    if (StatisticsInfo != null)
                    {
                        allTroop.Add(StatisticsInfo);
                        long count;
                        long.TryParse(it.Value.ToString(), out count);
                    }
                }
            }
            else//否则展示最大解锁的所有类型的部队
            {
                for (int i = 0; i < buildingTypes.Count; i++)
                {
                    Unit_StatisticsInfo unitInfo = BarracksManager.Instance.GetMaxUnlockedUnit(buildingTypes[i]);
                    if (unitInfo != null)
                    {
                        allTroop.Add(unitInfo);
                    }
                }
            }
        }
        else
        {
            if (MagicLadderManager.Instance.AttackCachedTroops != null)//如果上次的部队缓存不为空，则先下上次发起进攻时使用的兵力。
            {
                //如果进攻部队的缓存信息与所有建筑类型(buildingTypes)的信息不匹配，则执行如下计算。
                if (MagicLadderManager.Instance.AttackCachedTroops.Count < buildingTypes.Count)
                {
                    // Same gap filling as the defend branch, applied to the cached attack lineup.
                    var listType = new List<string>();
                    var ite = MagicLadderManager.Instance.AttackCachedTroops.GetEnumerator();
                    while (ite.MoveNext())
                    {
                        Unit_StatisticsInfo data = ConfigManager.inst.DB_Unit_Statistics.GetData(ite.Key.ToString());
                        if (data != null)
                        {
                            listType.Add(data.FromBuildingType);
                        }
                    }

                    for (int i = 0; i < buildingTypes.Count; i++)
                    {
                        if (!listType.Contains(buildingTypes[i]))
                        {
                            Unit_StatisticsInfo unitInfo = BarracksManager.Instance.GetMaxUnlockedUnit(buildingTypes[i]);
                            if (unitInfo != null)
                            {
                                allTroop.Add(unitInfo);
                            }
                        }
                    }
                }

                // Same upgrade to the highest unlocked unit as in the defend branch.
                var it = MagicLadderManager.Instance.AttackCachedTroops.GetEnumerator();
                while (it.MoveNext())
                {
                    Unit_StatisticsInfo StatisticsInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(it.Key.ToString());
                    Unit_StatisticsInfo max = BarracksManager.Instance.GetMaxUnlockedUnit(StatisticsInfo.FromBuildingType);
                    if (StatisticsInfo.ID != max.ID)
                    {
                        StatisticsInfo = max;
                    }

                    if (StatisticsInfo != null)
                    {
                        allTroop.Add(StatisticsInfo);
                        long count;
                        long.TryParse(it.Value.ToString(), out count);
                    }
                }
            }
            else//否则展示最大解锁的所有类型的部队
            {
                for (int i = 0; i < buildingTypes.Count; i++)
                {
                    Unit_StatisticsInfo unitInfo = BarracksManager.Instance.GetMaxUnlockedUnit(buildingTypes[i]);
                    if (unitInfo != null)
                    {
                        allTroop.Add(unitInfo);
                    }
                }
            }
        }

        // Sorting fixes the display order; _totalTroopList and panel.list are both filled in this
        // order.
        allTroop.Sort(TroopSortComparison);

        _totalTroopList.AddRange(allTroop);

        for (int i = 0; i < allTroop.Count; i++)
        {
            // Each slider is a clone of the template, named troop_100, troop_101 and so on, and
            // placed 250 units below the previous one. It stays inactive until FreshTroopList
            // fills it.
            GameObject go = NGUITools.AddChild(panel.listParent.gameObject, panel.orgTroopSlider.gameObject);
            go.name = "troop_" + (100 + i);
            go.transform.localPosition = new Vector3(0, -250 * (i + 1), 0);
            // New troop IDs get an entry with count 0; existing entries keep their count across
            // rebuilds.
            if (!_data.troops.ContainsKey(allTroop[i].ID))
            {
                _data.troops.Add(allTroop[i].ID, new Data.TroopData
                {
                    troopId = allTroop[i].ID,
                });
            }
            TroopSlider slider = go.GetComponent<TroopSlider>();

            slider.onValueChange += OnTroopCountChanged;
            panel.list.Add(slider);
            go.SetActive(false);
        }

        // The no-troops marker shows only when no troop type could be resolved at all.
        panel.NoTroosText.gameObject.SetActive(panel.list.Count == 0);

        // The limit and list refresh run here too, so the sliders are usable even when
        // InitTroopList runs alone, as it does from OnCityDataChanged.
        CalcTroopLimitCount();
        FreshTroopList();
    }

    /// <summary>
    /// Caps the working limit at the smaller of the server capacity and the requested count, and
    /// leaves desTroopCount and maxTroopCount equal. Example: capacity 5000 with no request
    /// (int.MaxValue) gives 5000, a request of 3000 gives 3000, and a negative request also falls
    /// back to 5000.
    /// </summary>
    private void CalcTroopLimitCount()
    {
        _data.maxTroopCount = _maxTroopCount;
        if (_data.orgDesTroopCount < 0 || _data.orgDesTroopCount > _data.maxTroopCount)
        {
            _data.desTroopCount = _data.maxTroopCount;
        }
        else
        {
            _data.desTroopCount = _data.orgDesTroopCount;
        }
        _data.maxTroopCount = _data.desTroopCount;
    }

    /// <summary>
    /// Recomputes the displayed totals from the sliders: the troop count against maxTroopCount, and
    /// the power as the sum of unit power times count. It also derives a march speed from the
    /// slowest troop and ends by refreshing the buttons.
    /// </summary>
    public void FreshTroopData()
    {
        //计算负重相关buff
        long loadBenefitId = ConfigManager.inst.DB_Properties["prop_army_load_percent"].InternalID;
        BenefitInfo localBenefit = DBManager.inst.DB_Local_Benefit.Get(loadBenefitId);
        float loadBenefit = 1.0f;
        if (localBenefit != null)
            loadBenefit += localBenefit.total;
        if (_data.isDragonIn && _data.benefits != null && _data.benefits.ContainsKey(loadBenefitId))
            loadBenefit += _data.benefits[loadBenefitId];
        //计算每个士兵的资源负重，并计算总负重
        long texTroopCount = 0;
        int totalLoad = 0;
        long totalPower = 0;
        // Starts at float.MaxValue so that the first qualifying slider sets it; if no slider has
        // troops it stays at that value.
        float finalSpeed = float.MaxValue;
        bool isPVEMarch = (_data.marchType == MarchType.monsterAttack)
                          || (_data.marchType == MarchType.worldBossAttack)
                          || (_data.marchType == MarchType.startGveRally)
                          || (_data.marchType == MarchType.joinGveRally);
        for (int i = 0; i < panel.list.Count; i++)
        {
            if (panel.list[i].troopInfo != null)
            {
                ConfigBenefitCalc.UnitFinalStruct finalData = ConfigManager.inst.DB_BenefitCalc.GetUnitFinalData(panel.list[i].troopInfo.ID, ConfigBenefitCalc.UnitCalcType.calc_load);
                float baseLoadPerSolider = finalData.load;
                Unit_StatisticsInfo state = ConfigManager.inst.DB_Unit_Statistics.GetData(panel.list[i].troopInfo.ID);

                texTroopCount += panel.list[i].troopCount;
                //计算负重
                string strCalLoad = string.Format("{0}_load", panel.list[i].troopInfo.Troop_Class_ID.Replace("class_", "calc_"));
                long tempLoad = (long)panel.list[i].troopInfo.GatherCapacity * panel.list[i].troopCount;
                // The benefit key is built from the troop class, turning class_x into calc_x_load;
                // the dragon calc option applies only when the dragon goes.
                totalLoad += Mathf.FloorToInt(ConfigManager.inst.DB_BenefitCalc.GetFinalData(tempLoad, strCalLoad, _data.isDragonIn ? _data.calcType : ConfigBenefitCalc.CalcOption.none));

                totalPower += panel.list[i].troopInfo.Power * panel.list[i].troopCount;

                //设置速度最慢的兵
                float tempSpeed = ConfigManager.inst.DB_BenefitCalc.GetFinalData(state.Speed, string.Format("{0}_speed", panel.list[i].troopInfo.Troop_Class_ID.Replace("class_", "calc_")), _data.isDragonIn ? _data.calcType : ConfigBenefitCalc.CalcOption.none);
                if (isPVEMarch)
                {
                    tempSpeed = ConfigManager.inst.DB_BenefitCalc.GetFinalData(tempSpeed, "calc_pve_speed", _data.isDragonIn ? _data.calcType : ConfigBenefitCalc.CalcOption.none);
                }
                // Zero speeds and sliders with no troops are ignored, so an empty row cannot make
                // the march look slower.
                if (panel.list[i].troopCount != 0 && tempSpeed < finalSpeed && tempSpeed != 0)
                {
                    finalSpeed = tempSpeed;
                }
            }
        }

        //特殊处理世界野王
        if (_data.marchType == MarchType.worldBossAttack)
        {
            var gameConfig = ConfigManager.inst.DB_GameConfig.GetData("attack_worldboss_marchspeed");
            if (gameConfig != null)
            {
                float realValue = finalSpeed;
                // The config value multiplies the slowest speed: a factor of 2 doubles it, and a
                // factor of 0 gives 0, so the original speed is restored.
                finalSpeed = gameConfig.ValueInt * finalSpeed;
                if (finalSpeed <= 0)
                {
                    finalSpeed = realValue;
                }
            }
        }
        //计算预计行军时间
        int totalMarchTime = DB.MarchData.CalcMarchTime(PlayerData.inst.CityData.Location, _data.targetLocation, finalSpeed);
        //显示数据
        panel.troopCount.text = string.Format("{0} / {1}", Utils.FormatThousands(texTroopCount.ToString()), Utils.FormatThousands(_data.maxTroopCount.ToString()));
        panel.troopPower.text = Utils.FormatThousands(totalPower.ToString());
        FreshButtons();
    }

    /// <summary>
    /// Refreshes the dragon slot for the benefit category of the current march type.
    /// </summary>
    public void FreshDragonData()
    {
        panel.dragonSlider.Refresh(_data.dragonType);
    }

    /// <summary>
    /// Activates each slider by index and loads its troop info, maximum and count; indexes beyond
    /// panel.list are skipped. The maximum is the whole march limit, so any single troop type can
    /// take all of it.
    /// </summary>
    public void FreshTroopList()
    {
        for (int i = 0; i < _totalTroopList.Count; i++)
        {
            if (panel.list.Count > i)
            {
                panel.list[i].gameObject.SetActive(true);
                TroopSlider slider = panel.list[i];
                slider.troopInfo = _totalTroopList[i];
                slider.troopMaxCount = _data.maxTroopCount;
                long count = _data.troops[_totalTroopList[i].ID].troopCount;
                slider.troopCount = count;
            }
        }
    }

    /// <summary>
    /// Gives each slider a target of its own count plus the unused headroom. Example: a limit of
    /// 1000 with counts 300 and 200 leaves 500, so the targets become 800 and 700.
    /// </summary>
    private void FreshLeftTroopCount()
    {
        long total = 0;
        for (int i = 0; i < panel.list.Count; i++)
        {
            total += panel.list[i].troopCount;
        }

        long left = _data.maxTroopCount - total;
        for (int i = 0; i < panel.list.Count; i++)
        {
            panel.list[i].targetCount = panel.list[i].troopCount + left;
        }
    }

    /// <summary>
    /// Both action buttons follow one rule: enabled as soon as any slider has a positive count,
    /// disabled when all are zero or there are no sliders.
    /// </summary>
    public void FreshButtons()
    {
        for (int i = 0; i < panel.list.Count; i++)
        {
            if (panel.list[i].troopCount > 0)
            {
                panel.BT_march2.isEnabled = true;
                panel.setTroopBtn.isEnabled = true;
                return;
            }
        }

        panel.BT_march2.isEnabled = false;
        panel.setTroopBtn.isEnabled = false;
    }

    /// <summary>
    /// Keeps the sum within the limit by taking the excess back from the slider that changed;
    /// desTroopCount equals maxTroopCount after CalcTroopLimitCount. Example: limit 1000 with the
    /// other sliders at 600, and this one raised to 500, gives 1100, so 100 is removed and it drops
    /// to 400. The search runs from the end and stops at the first slider with that ID.
    /// </summary>
    public void OnTroopCountChanged(string troopId, long count)
    {
        long total = 0;
        for (int i = 0; i < panel.list.Count; i++)
        {
            total += panel.list[i].troopCount;
        }

        if (total > _data.maxTroopCount)
        {
            long needRestore = total - _data.desTroopCount;
            for (int i = panel.list.Count - 1; i >= 0; i--)
            {
                if (panel.list[i].troopInfo.ID == troopId)
                {
                    panel.list[i].troopCount -= needRestore;
                    break;
                }
            }
            total = _data.maxTroopCount;
        }

        FreshLeftTroopCount();
        FreshTroopData();
        FreshButtons();
    }

    /// <summary>
    /// Stores the dragon choice and recomputes the limit. If the current sum now exceeds it,
    /// OnQuickQueueClick runs, and because the sum is non-zero that clears every slider instead of
    /// refilling.
    /// </summary>
    public void OnDragonSelectedChanged(bool isSelected)
    {
        _data.isDragonIn = isSelected;

        CalcTroopLimitCount();

        //是否重新选择数量
        long needRestore = 0;
        for (int i = 0; i < panel.list.Count; i++)
        {
            needRestore += panel.list[i].troopCount;
        }

        if (needRestore > _data.maxTroopCount)
        {
            OnQuickQueueClick();
        }

        FreshDragonData();
        FreshTroopData();
        FreshLeftTroopCount();
    }

    /// <summary>
    /// Rebuilds the list only for the player's own city and only outside the tutorial. Counts carry
    /// over through _data.troops, and troop types can change if a higher unit has been unlocked.
    /// </summary>
    public void OnCityDataChanged(long cityId)
    {
        if (cityId == PlayerData.inst.cityId &&
            TutorialManager.Instance.IsRunning == false)
        {
            InitTroopList();
            FreshTroopData();
            FreshButtons();
        }
    }

    /// <summary>
    /// Converts a zero-based slot index into the one-based index OnSlotClick expects.
    /// </summary>
    public void OnSlockSelectedIndex(int index)
    {
        OnSlotClick(index + 1);
    }
    
    /// <summary>
    /// Closes the dialog and sends a link command that focuses the parade ground building.
    /// </summary>
    public void OnGotoParadeGround()
    {
        UIManager.inst.CloseDlg();
        string js = "{\"classname\":\"LPFocusConstantBuilding\",\"content\":\"{\\\"buildingType\\\":\\\"PARADEGROUND\\\"}\"}";
        LinkerHub.Instance.Distribute(js);
    }

    /// <summary>
    /// Reacts only to changes of the dragon keyed by the player's uid. Re-applying the current
    /// dragon choice can clear the sliders, and an active phantom marks the dragon as selected.
    /// </summary>
    public void OnDragonDataChanged(long dragonId)
    {
        if (dragonId == PlayerData.inst.uid)
        {
            OnDragonSelectedChanged(_data.isDragonIn);
            FreshDragonData();
            if (DragonPhantomUtils.GetPhantomLeftTime() > 0)
            {
                panel.dragonSlider.isSelected = true;
            }
        }
    }

    /// <summary>
    /// Only marks the list as built, so later FreshPanel calls skip InitTroopList.
    /// </summary>
    private void PreCheck()
    {
        _data.isInited = true;
    }

    /// <summary>
    /// Flips the flag that ConfirmMarch and SendMarch read.
    /// </summary>
    public void OnSuperRallyCheck()
    {
        SetSuperRally(!_superRallyCheck);
    }

    void SetSuperRally(bool value)
    {
        _superRallyCheck = value;
    }

    /// <summary>
    /// Compares the super rally gold cost with the player's currency. Without the config row the
    /// cost is int.MaxValue, so the check fails and the not-enough-gold toast shows.
    /// </summary>
    bool RallyPriceCheck()
    {
        GameConfigInfo gameConfig = ConfigManager.inst.DB_GameConfig.GetData("super_rally_gold_cost");
        int cost = int.MaxValue;
        if (gameConfig != null)
        {
            cost = gameConfig.ValueInt;
        }

        if(cost > PlayerData.inst.hostPlayer.Currency)
        {
            string desc = Utils.XLAT("toast_not_enough_gold");
            UIManager.inst.toast.Show(desc);
            return false;
        }
        return true;
    }

    #endregion

    /// <summary>
    /// Suggests starting counts. Gather, reinforce and rally-join marches fill sliders in list
    /// order until the target load or the troop limit is reached. Every other march type uses
    /// OnQuickQueueClick, which, with all sliders at zero, fills them in order up to the limit.
    /// </summary>
    private void OnDefaultSuggestSelect()
    {
        DB.DragonData data = PlayerData.inst.dragonData;

        // The dragon is always selected here, replacing any earlier choice, before the limit is
        // recomputed and every slider is zeroed.
        panel.dragonSlider.isSelected = _data.isDragonIn = true;
        CalcTroopLimitCount();

        for (int i = 0; i < panel.list.Count; i++)
        {
            panel.list[i].Zero();
        }

        if (_data.marchType == MarchType.gather
            || _data.marchType == MarchType.reinforce
            || _data.marchType == MarchType.joinRally
            || _data.marchType == MarchType.joinGveRally)
        {
            Dictionary<long, float> benefits = _data.benefits;
            int finalDesLoadCount = 0;
            long finalDesTroopCount = 0;
            long loadBenefitId = ConfigManager.inst.DB_Properties["prop_army_load_percent"].InternalID;
            BenefitInfo localBenefit = DBManager.inst.DB_Local_Benefit.Get(loadBenefitId);
            // The load multiplier starts at 1.0, adds the local load benefit, and adds the
            // dragon's load benefit when the dragon goes. Example: 0.2 local and 0.1 from the
            // dragon give 1.3.
            float loadBenefit = 1.0f;
            if (localBenefit != null)
                loadBenefit += localBenefit.total;
            if (_data.isDragonIn && _data.benefits != null && _data.benefits.ContainsKey(loadBenefitId))
                loadBenefit += _data.benefits[loadBenefitId];
            // For each slider, if even its full count cannot cover the remaining load, it is maxed
            // out when the troop budget allows. Otherwise it takes the remaining budget and the
            // suggestion stops. If it can cover the remaining load, it gets just enough troops,
            // capped by the budget, and the suggestion stops.
            for (int i = 0; i < panel.list.Count; i++)
            {
                // Compares the remaining load with this slider's full-count load, which is
                // capacity times maximum count times the load multiplier, rounded. Example:
                // capacity 10, maximum 2000 and multiplier 1.2 give 24000.
                if (_data.orgDesLoadCount - finalDesLoadCount > Mathf.RoundToInt(panel.list[i].troopInfo.GatherCapacity * panel.list[i].troopMaxCount * loadBenefit))
                {
                    if (_data.desTroopCount - finalDesTroopCount > panel.list[i].troopMaxCount)
                    {
                        panel.list[i].Max();
                        finalDesTroopCount += panel.list[i].troopCount;
                        string strCalLoad = string.Format("{0}_load", panel.list[i].troopInfo.Troop_Class_ID.Replace("class_", "calc_"));
                        long tempLoad = (long)panel.list[i].troopInfo.GatherCapacity * panel.list[i].troopCount;
                        finalDesLoadCount += Mathf.FloorToInt(ConfigManager.inst.DB_BenefitCalc.GetFinalData(tempLoad, strCalLoad, _data.isDragonIn ? _data.calcType : ConfigBenefitCalc.CalcOption.none));
                    }
                    else
                    {
                        panel.list[i].troopCount = _data.desTroopCount - finalDesTroopCount;
                        return;
                    }
                }
                else
                {
                    // Example: 10000 load left, capacity 10 and multiplier 1.0 give ceil(10000 /
                    // 10) = 1000 troops; with 5000 troops of budget left, the slider is set to
                    // 1000.
                    long delta = (long)Mathf.Ceil((_data.orgDesLoadCount - finalDesLoadCount) / (loadBenefit * panel.list[i].troopInfo.GatherCapacity));
                    if (_data.desTroopCount - finalDesTroopCount > delta)
                    {
                        panel.list[i].troopCount = delta;
                        return;
                    }
                    else
                    {
                        panel.list[i].troopCount = _data.desTroopCount - finalDesTroopCount;
                        return;
                    }
                }
            }
        }
        else
        {
            OnQuickQueueClick();
            return;
        }

        // Reached only when the loop covers every slider without returning; after an early return
        // the totals are refreshed by the caller, as FreshPanel does.
        FreshTroopData();
    }
    
    /// <summary>
    /// A type of 1 turns the super rally on and any other value turns it off; the index selects a
    /// rally time from setTimeSecond.
    /// </summary>
    public void SetSuperRallyTimerIndex(int timerIndex, int type)
    {
        _data.rallyTimerIndex = timerIndex;
        SetSuperRally(type == 1);
    }

    public void SetRallyTimerIndex(int timerIndex)
    {
        _data.rallyTimerIndex = timerIndex;
    }

    /// <summary>
    /// A defend lineup is accepted only when it uses the whole limit; for example, 900 of 1000
    /// troops shows the illegal-troops toast. A full lineup opens a confirm box whose confirm
    /// button calls DoSetTroops. Inside this method the local param hides the dialog's param field.
    /// </summary>
    public void OnSetTroopsButtonClick()
    {
        if (MagicLadderManager.Instance.IsClosePushed)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"), null, 3.0f);
            return;
        }
        
        long total = 0;
        
        for (int i = 0;i < panel.list.Count;i++)
        {
            total += panel.list[i].troopCount;
        }
        
        if (total < _data.maxTroopCount)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_troops_illegal"), null, 3.0f);
            return;
        }
        
        string tips = ScriptLocalization.Get("event_magic_tower_confirm_saving", true);
        string title = ScriptLocalization.Get("event_uppercase_set_defend_troops", true);
        string left = ScriptLocalization.Get("id_uppercase_confirm", true);
        string right = ScriptLocalization.Get("id_uppercase_cancel", true);
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = title;
        param.content = tips;
        param.yes = left;
        param.no = right;
        param.yesCallback = DoSetTroops;
        param.style = MessageBoxWith2Buttons.Style.BlueRed;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    /// <summary>
    /// Checks the closed flag again at confirm time, then sends every slider's count, zeros
    /// included.
    /// </summary>
    private void DoSetTroops()
    {
        if (MagicLadderManager.Instance.IsClosePushed)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"), null, 3.0f);
            return;
        }
        
        Hashtable troops = new Hashtable();
        for (int i = 0; i < panel.list.Count; i++)
        {
            troops.Add(panel.list[i].troopInfo.ID, panel.list[i].troopCount);
        }

        Hashtable args = new Hashtable();
        args["troops"] = troops;
        MessageHub.inst.GetPortByAction("magicEnergyLadder:setDefendDetails").SendRequest(args);
    }

    /// <summary>
    /// Only a rally start has a pre-check, the super rally gold check; every other type passes.
    /// </summary>
    private bool MarchCheck()
    {
        switch (_data.marchType)
        {
            case MarchType.startRally:
                return RallyPriceCheck();
        }

        return true;
    }

    /// <summary>
    /// Marks hostile marches, rally start and join, wonder reinforce and occupy, and any AC march
    /// as needing the peace shield warning. It then enters the chain ConfirmShield,
    /// ConfirmRelocation, ConfirmMarch, SendMarch.
    /// </summary>
    private void ComfirmMarch()
    {
        bool showWarning = false;
        switch (_data.marchType)
        {
            case MarchType.cityAttack:
            case MarchType.encampAttack:
            case MarchType.gatherAttack:
            case MarchType.fortressAttack:
            case MarchType.wonderAttack:
            case MarchType.wonderReinforce:
            case MarchType.wonderOccupy:
            case MarchType.templeAttack:
            case MarchType.miniWonderAttack:
            case MarchType.digAttack:
            case MarchType.startRally:
            case MarchType.joinRally:
                showWarning = true;
                break;
        }

        if (_data.isAcMarch)
        {
            showWarning = true;
        }
        ConfirmShield(showWarning);
    }

    /// <summary>
    /// Rally starts, rally joins and city attacks first go through the alert shield warning for the
    /// target, whose cancel closes the dialog. If warned, the peace shield warning follows. Other
    /// types show only the peace shield warning, and only when needed. Every path ends in
    /// ConfirmRelocation.
    /// </summary>
    private void ConfirmShield(bool showWarning)
    {
        if (_data.marchType == MarchType.startRally 
            || _data.marchType == MarchType.cityAttack
            || _data.marchType == MarchType.joinRally)
        {
            BoostManager.Instance.ShowAlertShieldWarning(_data.targetLocation, delegate
            {
                if (showWarning)
                {
                    BoostManager.Instance.ShowPeaceShieldWarning(() =>
                    {
                        ConfirmRelocation(showWarning);
                    });
                }
                else
                {
                    ConfirmRelocation(showWarning);
                }
            }, delegate
            {
                UIManager.inst.CloseDlg();
            });
        }
        else
        {
            if (showWarning)
                BoostManager.Instance.ShowPeaceShieldWarning(() =>
                {
                    ConfirmRelocation(showWarning);
                });
            else
            {
                ConfirmRelocation(showWarning);
            }
        }
    }

    /// <summary>
    /// During a server relocation repent period, rally starts, rally joins and city attacks always
    /// ask for confirmation, with cancel closing the dialog. Other types ask only when marked for
    /// warnings, and their prompt has no cancel action.
    /// </summary>
    private void ConfirmRelocation(bool showWarning)
    {
        if (_data.marchType == MarchType.startRally 
            || _data.marchType == MarchType.cityAttack
            || _data.marchType == MarchType.joinRally)
        {
            if (ServerRelocationManager.Instance.CheckInRepent())
            {
                ServerRelocationManager.Instance.ShowRepentAlert(() =>
                {
                    ConfirmMarch();
                }, () =>
                {
                    UIManager.inst.CloseDlg();
                });
            }
            else
            {
                ConfirmMarch();
            }
        }
        else
        {
            if (showWarning)
            {
                if(ServerRelocationManager.Instance.CheckInRepent())
                {
                    ServerRelocationManager.Instance.ShowRepentAlert(() =>
                    {
                        ConfirmMarch();
                    }, null);
                }
                else
                {
                    ConfirmMarch();
                }
            }
            else
            {
                ConfirmMarch();
            }
        }
    }

    /// <summary>
    /// Sends only the sliders with a positive count.
    /// </summary>
    private void SendMarch()
    {
        Hashtable ht = new Hashtable();
        for (int i = 0; i < panel.list.Count; i++)
        {
            if (panel.list[i].troopCount > 0)
            {
                ht.Add(panel.list[i].troopInfo.ID, panel.list[i].troopCount);
            }
        }

        SendMarch(ht);
    }

    /// <summary>
    /// With the super rally ticked, a rally start first shows the gold cost; confirming calls
    /// SendMarch and declining does nothing. A missing config row shows the cost as int.MaxValue.
    /// </summary>
    private void ConfirmMarch()
    {
        if (_data.marchType == MarchType.startRally && _superRallyCheck)
        {
            //判断金币
            //勾选了边锋冲锋
            int Cost = int.MaxValue;
            GameConfigInfo gameConfig = ConfigManager.inst.DB_GameConfig.GetData("super_rally_gold_cost");
            if (gameConfig != null)
            {
                Cost = gameConfig.ValueInt;
            }
            SuperDoubleButtonPopup.Parameter param = new SuperDoubleButtonPopup.Parameter();

            param.title = Utils.XLAT("march_mega_rally_name");
            param.content = Utils.XLAT("march_mega_rally_spend_description", 0, Cost);
            param.yes = Utils.XLAT("id_uppercase_confirm");
            param.no = Utils.XLAT("id_uppercase_cancel");
            param.showCoin = true;
            param.showTime = false;
            param.coinCount = Cost;
            param.yesCallback = SendMarch;
            param.noCallback = null;
            UIManager.inst.OpenPopup("SuperDoubleButtonPopup", param);
        }
        else
        {
            SendMarch();
        }
    }

    /// <summary>
    /// Marches are refused when the player's city and the target differ in the K coordinate; the
    /// dialog then closes and a blocker shows instead.
    /// </summary>
    public void DoMarch()
    {
        if (PlayerData.inst.playerCityData.cityLocation.K != _data.targetLocation.K)
        {
            UIManager.inst.CloseDlg();
            
            UIManager.inst.ShowSystemBlocker("CommonBlocker", new CommonBlocker.Parameter()
            {
                type = CommonBlocker.CommonBlockerType.confirmation,
                displayType = 11,
                title = Utils.XLAT("exception_title"),
                buttonEventText = Utils.XLAT("exception_button"),
                descriptionText = ScriptLocalization.Get("exception_1200200", true),
                buttonEvent = null
            });
            return;
        }
        ComfirmMarch();
    }

    /// <summary>
    /// Hides the preset area when the city has no march slots.
    /// </summary>
    private void CheckSlot()
    {
        int count = PlayerData.inst.playerCityData.GetSetMarchSlot();
        if (count == 0)
        {
            NGUITools.SetActive(panel.hasSlot, false);
            return;
        }
        bool hasData = false;
        for (int i = 0; i < count; i++)
        {
            // Preset indexes are one-based.
            DB.CityData.MarchSetData data = PlayerData.inst.playerCityData.GetMarchSetData(i + 1);
            if (data != null)
            {
                hasData = true;
                break;
            }
        }
    }

    /// <summary>
    /// Button handlers for the three preset slots.
    /// </summary>
    public void OnSlot1Click()
    {
        OnSlotClick(1);
    }
    public void OnSlot2Click()
    {
        OnSlotClick(2);
    }
    public void OnSlot3Click()
    {
        OnSlotClick(3);
    }
    /// <summary>
    /// Applies a saved march preset by one-based index and ignores indexes beyond the player's slot
    /// count. The dragon choice comes from the preset only when the dragon has no march or a
    /// phantom is active. Counts follow list order, each capped by the troops in the city and by
    /// the budget left. Example: a limit of 1000 with preset counts 700 and 500 gives 700, then
    /// 300.
    /// </summary>
    public void OnSlotClick(int index)
    {
        int count = PlayerData.inst.playerCityData.GetSetMarchSlot();
        if (count < index)
        {
            return;
        }
        DB.CityData.MarchSetData data = PlayerData.inst.playerCityData.GetMarchSetData(index);

        if (data != null)
        {
            DB.DragonData dragionData = PlayerData.inst.dragonData;
            if (dragionData != null)
            {
                if (dragionData.MarchId <= 0 || DragonPhantomUtils.GetPhantomLeftTime() > 0)
                {
                    panel.dragonSlider.isSelected = data.isDragonIn;
                    _data.isDragonIn = data.isDragonIn;
                }
            }

            CalcTroopLimitCount();
            long totalTroop = _data.maxTroopCount;
            Dictionary<string, int> troops = data.troops;
            DB.CityData dbCity = PlayerData.inst.playerCityData;
            DB.CityTroopsInfo troopTotal = dbCity.cityTroops;

            for (int i = 0; i < panel.list.Count; i++)
            {
                if (troops.ContainsKey(panel.list[i].troopInfo.ID))
                {
                    long tempCount = troops[panel.list[i].troopInfo.ID];
                    if (troopTotal.troops.ContainsKey(panel.list[i].troopInfo.ID))
                    {
                        tempCount = System.Math.Min(tempCount, troopTotal.troops[panel.list[i].troopInfo.ID]);
                    }
                    long restTemp = totalTroop - tempCount;
                    if (restTemp <= 0)
                    {
                        tempCount = totalTroop;
                        restTemp = 0;
                    }
                    totalTroop = restTemp;
                    panel.list[i].troopCount = tempCount;
                }
                else
                {
                    panel.list[i].troopCount = 0;
                }
            }
        }

        FreshTroopData();
        FreshButtons();
    }

    /// <summary>
    /// Dispatches by march type to the march system. Fortress and temple add-troop marches join the
    /// building when it belongs to the player's alliance and attack it otherwise; if its data is
    /// not found, nothing is sent. Types with no case here send nothing.
    /// </summary>
    private void SendMarch(Hashtable troops)
    {
        switch (_data.marchType)
        {
            case MarchType.reinforce:
                GameEngine.Instance.marchSystem.StartReinforce(_data.targetLocation, troops, _data.isDragonIn, OnStartMarchCallback);
                break;
            case MarchType.allianceFortressAddTroop:
                {
                    DB.AllianceFortressData fortressData = DBManager.inst.DB_AllianceFortress.Get(_data.targetLocation.X, _data.targetLocation.Y);
                    if (fortressData != null)
                    {
                        if (fortressData.allianceId == PlayerData.inst.allianceId)
                            GameEngine.Instance.marchSystem.StartJoinFortress(_data.targetLocation, troops, _data.isDragonIn, _data.isAcMarch, OnStartMarchCallback);
                        else
                            GameEngine.Instance.marchSystem.StartMarch(MarchAllocDlg.MarchType.fortressAttack, _data.targetLocation, troops, _data.isDragonIn, _data.isAcMarch, OnStartMarchCallback);
                    }
                    break;
                }
            case MarchType.fortressReinforce:
                GameEngine.Instance.marchSystem.StartJoinFortress(_data.targetLocation, troops, _data.isDragonIn, _data.isAcMarch, OnStartMarchCallback);
                break;
            case MarchType.wonderReinforce:
            case MarchType.wonderOccupy:
            case MarchType.wonderAddTroop:
            case MarchType.wonderTowerAddTroop:
                GameEngine.Instance.marchSystem.StartJoinWonder(_data.targetLocation, troops, _data.isDragonIn, OnStartMarchCallback);
                break;
            case MarchType.allianceTempleAddTroop:
                {
                    DB.AllianceTempleData templeData = DBManager.inst.DB_AllianceTemple.Get(_data.targetLocation.X, _data.targetLocation.Y);
                    if (templeData != null)
                    {
                        if (templeData.allianceId == PlayerData.inst.allianceId)
                            GameEngine.Instance.marchSystem.StartJoinTemple(_data.targetLocation, troops, _data.isDragonIn, _data.isAcMarch, OnStartMarchCallback);
                        else
                            GameEngine.Instance.marchSystem.StartMarch(MarchAllocDlg.MarchType.templeAttack, _data.targetLocation, troops, _data.isDragonIn, _data.isAcMarch, OnStartMarchCallback);
                    }
                    break;
                }
            case MarchType.templeReinforce:
                GameEngine.Instance.marchSystem.StartJoinTemple(_data.targetLocation, troops, _data.isDragonIn, _data.isAcMarch, OnStartMarchCallback);
                break;
            case MarchType.joinRally:
            case MarchType.joinGveRally:
            case MarchType.joinRabRally:
                GameEngine.Instance.marchSystem.JoinRally(_data.rallyId, troops, _data.isDragonIn, OnStartMarchCallback);
                break;
            case MarchType.startRally:
            case MarchType.startGveRally:
                if (_data.bossIndex > 0)
                {
                    // A rally start with a boss index takes the GvE path, which gets the boss
                    // index and the rally time in seconds but neither the super rally flag nor the
                    // AC flag.
                    GameEngine.Instance.marchSystem.StartGvERally(_data.targetLocation, _data.bossIndex, troops, setTimeSecond[_data.rallyTimerIndex], _data.isDragonIn, OnStartGveRallyCallback);
                }
                else
                {
                    GameEngine.Instance.marchSystem.StartRally(_data.targetLocation, troops, setTimeSecond[_data.rallyTimerIndex], _data.isDragonIn, _superRallyCheck ? 1 : 0, _data.isAcMarch, OnStartMarchCallback);
                }
                break;
            case MarchType.startRabRally:
                GameEngine.Instance.marchSystem.StartRabRally(_data.targetLocation, troops, setTimeSecond[_data.rallyTimerIndex], _data.isDragonIn, OnStartMarchCallback);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 应用上次设置的供兵数据配置
    /// </summary>
    /// <param name="troops"></param>
    private void ApplyLastSetTroopData(Hashtable troops)
    {
        // Sets each slider from the saved lineup by troop ID, and to 0 for troops that are not in
        // it; a null table changes nothing.
        if (troops != null)
        {
            for (int i = 0; i < panel.list.Count; i++)
            {
                var buildingType = panel.list[i].troopInfo.ID;
                if (troops.ContainsKey(buildingType))
                {
                    long c = Utils.TryParseLong(troops, buildingType);
                    panel.list[i].troopCount = c;
                }
                else
                {
                    panel.list[i].troopCount = 0;
                }
            }

            FreshTroopData();
        }
    }

    /// <summary>
    /// Spreads a third of the combined slider maximum, capped at the limit, across the sliders in
    /// proportion to each one's maximum, rounding up. Once the running total would reach the limit,
    /// that slider gets the remainder and the loop stops. Example: three sliders of maximum 3000
    /// with a limit of 3000 give a third of 9000, so 3000, a ratio of 1/3, and counts of 1000,
    /// 1000, then a remainder of 1000.
    /// </summary>
    public void OnBoostButtonClick()
    {
        int max = 3;
        long totalTroopWithBenefit = 0;
        for (int i = 0; i < panel.list.Count; i++)
        {
            totalTroopWithBenefit += panel.list[i].troopMaxCount;
        }
        long delta = Mathf.CeilToInt((float)totalTroopWithBenefit / max);

        if (delta > _data.maxTroopCount)
            delta = _data.maxTroopCount;
        float tempR = (float)delta / totalTroopWithBenefit;
        totalTroopWithBenefit = 0;
        for (int i = 0; i < panel.list.Count; i++)
        {
            int deltaTemp = Mathf.CeilToInt(tempR * panel.list[i].troopMaxCount);
            if (totalTroopWithBenefit + deltaTemp < _data.maxTroopCount)
            {
                panel.list[i].troopCount = deltaTemp;
                totalTroopWithBenefit += deltaTemp;
            }
            else
            {
                panel.list[i].troopCount = _data.maxTroopCount - totalTroopWithBenefit;
                break;
            }
        }
        FreshTroopData();
    }

    /// <summary>
    /// Works as a toggle: any selection clears all sliders, and an empty selection fills the
    /// sliders in list order up to the limit. Example: a limit of 1000 with slider maxima 600 and
    /// 800 maxes the first at 600 and puts the remaining 400 in the second.
    /// </summary>
    public void OnQuickQueueClick()
    {
        long count = 0;
        long finalCount = 0;

        for (int i = 0; i < panel.list.Count; i++)
            finalCount += panel.list[i].troopCount;

        if (finalCount != 0)
        {
            for (int i = 0; i < panel.list.Count; i++)
            {
                panel.list[i].Zero();
            }
        }
        else
        {
            count = _data.maxTroopCount - finalCount;

            for (int i = 0; i < panel.list.Count; i++)
            {
                if (count == 0)
                    break;

                if (panel.list[i].troopMaxCount - panel.list[i].troopCount == 0)
                {
                    continue;
                }

                if (panel.list[i].troopMaxCount - panel.list[i].troopCount < count)
                {
                    count -= panel.list[i].troopMaxCount - panel.list[i].troopCount;
                    panel.list[i].Max();
                }
                else
                {
                    panel.list[i].troopCount += count;
                    count = 0;
                    break;
                }
            }
        }

        FreshTroopData();
    }

    /// <summary>
    /// On success the reply is parsed and marked forced. If the server asks for confirmation, a
    /// warning popup lets the player resend it as PVP:startMarch with this same callback; otherwise
    /// the dialog closes. On failure, error 1200080 refreshes the target block, and the dialog
    /// closes either way.
    /// </summary>
    public void OnStartMarchCallback(bool result, object orgData)
    {
        if (result)
        {
            if (_data.marchType == MarchType.monsterAttack)
            {
                // Energy is shown as spent only for monster attacks, as a negative change on the
                // HUD.
                UIManager.inst.publicHUD.heroMiniDlg.spiritController.Add((-_data.energyCost).ToString());
            }

            Hashtable data;
            DB.DatabaseTools.CheckAndParseOrgData(orgData, out data);
            // forced is set to 1 whether or not the key was present, so any resend carries forced
            // = 1.
            if (data.ContainsKey("forced"))
            {
                data["forced"] = 1;
            }
            else
            {
                data.Add("forced", 1);
            }
            if (data.ContainsKey("confirm"))
            {
                UIManager.inst.OpenPopup("DoubleButtonPopup", new DoubleButtonPopup.Parameter()
                {
                    title = Utils.XLAT("id_uppercase_warning"),
                    description = ScriptLocalization.Get("kingdom_occupy_warning_description", true),
                    leftButtonText = ScriptLocalization.Get("id_uppercase_cancel", true),
                    rightButtonText = ScriptLocalization.Get("id_uppercase_continue", true),
                    leftButtonClickEvent = () =>
                    {
                        UIManager.inst.CloseDlg();
                    },
                    setType = DoubleButtonPopup.SetType.BlueYellw,
                    rightButtonClickEvent = () =>
                    {
                        MessageHub.inst.GetPortByAction("PVP:startMarch").SendRequest(data, OnStartMarchCallback, true);
                    }
                });
            }
            else
            {
                UIManager.inst.CloseDlg();
            }
        }
        else
        {
            Hashtable data = orgData as Hashtable;
            if (data != null && data.ContainsKey("errno"))
            {
                int errno = 0;
                int.TryParse(data["errno"].ToString(), out errno);

                switch (errno)
                {
                    case 1200080:
                        // path_be_occupied
                        Utils.RefreshBlock(_data.targetLocation);
                        break;
                    default:
                        break;
                }
            }

            UIManager.inst.CloseDlg();
        }
    }

    /// <summary>
    /// Works like OnStartMarchCallback for GvE rallies, with three differences. Energy is always
    /// shown as spent on success, the resend flag is named force, and the resend goes to
    /// Rally:startGveRally.
    /// </summary>
    public void OnStartGveRallyCallback(bool result, object orgData)
    {
        if (result)
        {
            UIManager.inst.publicHUD.heroMiniDlg.spiritController.Add((-_data.energyCost).ToString());

            Hashtable data;
            DB.DatabaseTools.CheckAndParseOrgData(orgData, out data);

            if (data != null && data.ContainsKey("confirm"))
            {
                data["force"] = 1;
                UIManager.inst.OpenPopup("DoubleButtonPopup", new DoubleButtonPopup.Parameter()
                {
                    title = Utils.XLAT("id_uppercase_warning"),
                    description = ScriptLocalization.Get("march_gve_already_rallied_warning", true),
                    leftButtonClickEvent = () =>
                    {
                        UIManager.inst.CloseDlg();
                    },
                    rightButtonClickEvent = () =>
                    {
                        MessageHub.inst.GetPortByAction("Rally:startGveRally").SendRequest(data, OnStartGveRallyCallback, true);
                    }
                });
            }
            else
            {
                UIManager.inst.CloseDlg();
            }
        }
        else
        {
            UIManager.inst.CloseDlg();
        }
    }

    /// <summary>
    /// Wires the back and close buttons, labels, dragon slot, slider template, list parent,
    /// no-troops marker and popups by fixed hierarchy paths. It also resets the dragon slot and the
    /// reinforcement popup. Renaming any of these objects in the prefab means updating the paths
    /// here.
    /// </summary>
    public void Reset()
    {
        // Button
        var btnObj = transform.Find("CommonFrame/Full_Screen_Title/Btn_Full_Screen_Back").gameObject;
        uiManagerPanel.BT_Back = (btnObj == null) ? null : btnObj.GetComponent<UIButton>();
        btnObj = transform.Find("CommonFrame/Full_Screen_Title/Btn_Full_Screen_Close").gameObject;
        uiManagerPanel.BT_Close = (btnObj == null) ? null : btnObj.GetComponent<UIButton>();

        // Label
        var lablObj = transform.Find("MarchContainer/RightPanel/TroopCountContainer/Value").gameObject;
        panel.troopCount = (lablObj == null) ? null : lablObj.GetComponent<UILabel>();
        lablObj = transform.Find("MarchContainer/RightPanel/TroopPowerContainer/Value").gameObject;
        panel.troopPower = (lablObj == null) ? null : lablObj.GetComponent<UILabel>();

        // Dragon
        var dragonObj = transform.Find("MarchContainer/LeftPanel/List/DragonSlot").gameObject;
        panel.dragonSlider = (dragonObj == null) ? null : dragonObj.GetComponent<DragonSlider>();
        panel.dragonSlider.Reset();

        // Prefab
        var sliderObj = transform.Find("MarchContainer/LeftPanel/TroopSlotOrg").gameObject;
        panel.orgTroopSlider = (sliderObj == null) ? null : sliderObj.GetComponent<TroopSlider>();
        var listObj = transform.Find("MarchContainer/LeftPanel/List").gameObject;
        panel.listParent = (listObj == null) ? null : listObj.transform;

        sliderObj = transform.Find("MarchContainer/LeftPanel/NoTroops").gameObject;
        panel.NoTroosText = (sliderObj == null) ? null : sliderObj.transform;

        // PopUp
        var popupObj = transform.Find("Popups/PopupSuperRallySetTimeDlg").gameObject;
        panel.POPUP_SuperRallyTimerSet = (popupObj == null) ? null : popupObj.GetComponent<RallyAllocTimePopup>();
        popupObj = transform.Find("Popups/PopupRallySetTimeDlg").gameObject;
        panel.POPUP_RallyTimerSet = (popupObj == null) ? null : popupObj.GetComponent<RallyAllocTimePopupWithoutSuperRally>();
        popupObj = transform.Find("Popups/PopupReinforcement").gameObject;
        panel.POPUP_ReinforceCheck = (popupObj == null) ? null : popupObj.GetComponent<ReinforceAllocPopup>();
        panel.POPUP_ReinforceCheck.Reset();
    }
}
