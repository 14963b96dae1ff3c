/*
 * Singleton behind the in-game helper guide. RequestServerData fetches per-entry progress from the
 * server into _helperProgressDict and then raises OnDataUpdated, and the query methods read values
 * out of that dictionary. Red-point and popup state are saved per user in PlayerPrefsEx strings,
 * and each read parses those strings back. A clicked entry goes through Goto: it is stored in
 * clickCacheData, checked for building and alliance prerequisites, and sent by formula and then by
 * gotoType to a panel, map hint or focus command. Handlers that need another game mode switch
 * modes behind a cloud transition first, and TraceClickGoto logs each outcome using the cached
 * click context.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;

public class TutorialHelperPayload {
    /// <summary>
    /// Created on the first read of Instance and then reused for every later read.
    /// </summary>
    private static TutorialHelperPayload _instance = null;
    public static TutorialHelperPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialHelperPayload ();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Invoked only after a successful RequestServerData, once the progress dictionary has been
    /// rebuilt, so listeners read the fresh values.
    /// </summary>
    public Action OnDataUpdated = null;

    /// <summary>
    /// Per-user prefs key that holds a "day:stage" string, written by CacheHelperRedPointHint and
    /// read by IsEntranceRedPointShow.
    /// </summary>
    private const string HELPER_ENTRANCE_RED_POINT = "helper_entrance_red_point";
    /// <summary>
    /// Per-user prefs key that holds five '|'-separated fields, written by
    /// CacheHelperPopupCacheData and parsed by GetHelperPopupCacheData.
    /// </summary>
    private const string HELPER_POPUP_CACHE_DATA = "helper_popup_cache_data";

    public const int ALLOWED_RESEARCH_QUEUE = 1;
    /// <summary>
    /// Popup state restored between openings; the five fields are saved in the order
    /// typeId|groupId|sortId|scrollY|expandedSortStr.
    /// </summary>
    public class TutorialHelperPopupCacheData
    {
        /// <summary>
        /// Matches the number of '|'-separated parts that the saved string must have.
        /// </summary>
        public const int CACHE_DATA_COUNT = 5;

        // Open cache data
        public long typeId;
        public long groupId;
        public long sortId;
        public float midScrollViewPositionY;
        /// <summary>
        /// Saved as the last field without escaping, so a value containing '|' produces more than
        /// five parts and the whole parse falls back to defaults.
        /// </summary>
        public string expandedSortStr = string.Empty;

        public TutorialHelperPopupCacheData ()
        {
        }

        public TutorialHelperPopupCacheData (long typeId, long groupId, long sortId, float midScrollViewPositionY, string expandedSortStr)
        {
            this.typeId = typeId;
            this.groupId = groupId;
            this.sortId = sortId;
            this.midScrollViewPositionY = midScrollViewPositionY;
            this.expandedSortStr = expandedSortStr;
        }
    }

    /// <summary>
    /// Tabs the user passed through and the entry they clicked. TraceClickGoto only reports when
    /// all four fields are non-null.
    /// </summary>
    public class TutorialHelperClickCacheData
    {
        // Click cache data
        public AssistantTypeInfo typeInfo;
        public AssistantGroupInfo groupInfo;
        public AssistantSortInfo sortInfo;
        public AssistantMainInfo mainInfo;

        public TutorialHelperClickCacheData ()
        {
        }
    }
    /// <summary>
    /// Shared across clicks. Goto overwrites only mainInfo, so the tab fields keep whatever was
    /// last assigned.
    /// </summary>
    public TutorialHelperClickCacheData clickCacheData = new TutorialHelperClickCacheData();

    /// <summary>
    /// Compared with mainInfo.GameMode in the public Handle2UIPanel overload to decide which mode
    /// to enter before opening a panel.
    /// </summary>
    protected struct SupportGameMode
    {
        public const string CITY = "city";
        public const string PVP = "pvp";
    }

    /// <summary>
    /// Matched against mainInfo.gotoType in Goto's switch. Only DIALOG and POPUP are also
    /// understood by the private Handle2UIPanel.
    /// </summary>
    public struct GotoType
    {
        public const string DIALOG = "dialog";
        public const string POPUP = "popup";
        public const string RESOURCE_COLLECT = "resource_collect";
        public const string RESOURCE_GATHER = "resource_gather";
        public const string DUNGEON_POPUP = "dungeon_popup";
        public const string MERLIN_TOWER_DIALOG = "merlin_tower_dialog";
        public const string IAP = "iap";
        public const string DAILY_IAP = "daily_iap";
        public const string LUCKY_ARCHER = "lucky_archer";
    }

    /// <summary>
    /// Checked in this order by Handle2ResourceCollect and IsResourceCollectGuideShow, and the
    /// first type with a built level wins.
    /// </summary>
    private string[] _resourceTypes = { "farm", "lumber_mill", "mine", "house" };
    private const string HINT_RES = "Prefab/City/Hint";
    /// <summary>
    /// One hint object, created on first use by Link2ResourceTile and moved to each new tile after
    /// that.
    /// </summary>
    private GameObject _hint;

    /// <summary>
    /// Main-info id mapped to its server table, read through the keys "cur", "max", "group_id",
    /// "cd" and "open". The whole map is replaced on each successful response.
    /// </summary>
    private Dictionary<long, Hashtable> _helperProgressDict = new Dictionary<long, Hashtable>();

    /// <summary>
    /// Sends the player's uid. On failure the previous dictionary is kept and OnDataUpdated is not
    /// raised.
    /// </summary>
    public void RequestServerData()
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("MiniHelper:getProgresses").SendRequest(hashTable, (bool ret, object data) =>
            {
                if (ret)
                {
                    // Clearing first drops entries missing from the new response and keeps Add
                    // from throwing on ids already present from an earlier refresh.
                    _helperProgressDict.Clear();
                    Hashtable hashDict = data as Hashtable;
                    if (hashDict != null)
                    {
                        foreach (var item in hashDict.Keys)
                        {
                            long mainInfoId = 0;
                            // Keys arrive as text. "1203" is stored as 1203, while unparsable or
                            // non-positive keys leave zero and are skipped.
                            long.TryParse(item.ToString(), out mainInfoId);
                            if (mainInfoId > 0)
                            {
                                // Anything that is not a Hashtable is stored as null, and every
                                // reader below checks for null before use.
                                Hashtable detailProgressList = hashDict[item.ToString()] as Hashtable;
                                _helperProgressDict.Add(mainInfoId, detailProgressList);
                            }
                        }
                    }

                    if (OnDataUpdated != null)
                    {
                        OnDataUpdated();
                    }
                }
            }, true);
    }

    /// <summary>
    /// The ref arguments are written only through DatabaseTools.UpdateData, so callers pass in
    /// fallbacks, which stay as they are for an unknown id or a null table.
    /// </summary>
    public void GetHelperProgress(long mainInfoId, ref long curValue, ref long maxValue)
    {
        if (_helperProgressDict.ContainsKey(mainInfoId))
        {
            Hashtable hashTable = _helperProgressDict[mainInfoId];
            if (hashTable != null)
            {
                DB.DatabaseTools.UpdateData(hashTable, "cur", ref curValue);
                DB.DatabaseTools.UpdateData(hashTable, "max", ref maxValue);
            }
        }
    }

    /// <summary>
    /// Same ref pattern. Handle2IapPanel and HasAvaliablePackage start from 0, so an unknown id
    /// leaves group 0.
    /// </summary>
    public void GetIapGroupId(long mainInfoId, ref long groupId)
    {
        if (_helperProgressDict.ContainsKey(mainInfoId))
        {
            Hashtable hashTable = _helperProgressDict[mainInfoId];
            if (hashTable != null)
            {
                DB.DatabaseTools.UpdateData(hashTable, "group_id", ref groupId);
            }
        }
    }

    /// <summary>
    /// True while server time is before the stored "cd" timestamp. For example, cd 1000 and now 990
    /// gives true, and now 1000 gives false. An unknown id gives false.
    /// </summary>
    public bool IsAllianceDonateCooldown(long mainInfoId)
    {
        if (_helperProgressDict.ContainsKey(mainInfoId))
        {
            Hashtable hashTable = _helperProgressDict[mainInfoId];
            long cd = 0;
            if (hashTable != null)
            {
                DB.DatabaseTools.UpdateData(hashTable, "cd", ref cd);
            }
            // With a null table, cd stays 0, so the result is false for any positive server time.
            return NetServerTime.inst.ServerTimestamp < cd;
        }
        return false;
    }

    /// <summary>
    /// Open only when "open" is exactly 1. Values 0 or 2, or an unknown id, give false.
    /// </summary>
    public bool IsAnniversaryChampionOpen(long mainInfoId)
    {
        if (_helperProgressDict.ContainsKey(mainInfoId))
        {
            Hashtable hashTable = _helperProgressDict[mainInfoId];
            long open = 0;
            if (hashTable != null)
            {
                DB.DatabaseTools.UpdateData(hashTable, "open", ref open);
            }
            return 1 == open;
        }
        return false;
    }

    public bool IsEntranceShow
    {
        get
        {
            // Shown only once the quest database holds no group quests.
            return DB.DBManager.inst.DB_Quest.GroupQuests.Count <= 0;
        }
    }

    /// <summary>
    /// Defaults to showing. It is hidden only when the stored value has exactly two parts, the
    /// first equals today's server day, and the second parses to 1, so yesterday's "day:1" shows it
    /// again.
    /// </summary>
    public bool IsEntranceRedPointShow
    {
        get
        {
            bool ret = true;
            string data = PlayerPrefsEx.GetStringByUid (HELPER_ENTRANCE_RED_POINT, string.Empty);
            if (!string.IsNullOrEmpty (data))
            {
                string[] dataArray = data.Split (new char [] { ':' });
                if (null != dataArray && 2 == dataArray.Length)
                {
                    // The day comes from server time, as in CacheHelperRedPointHint, so both sides
                    // compare the same kind of value.
                    string today = Utils.FormatTimeToDay (NetServerTime.inst.ServerTimestamp);
                    if (today == dataArray [0])
                    {
                        long stage = 0;
                        long.TryParse(dataArray [1], out stage);
                        ret = 1 != stage;
                    }
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Stores today's day with stage 1, which IsEntranceRedPointShow reads as dismissed until the
    /// server day changes.
    /// </summary>
    public void CacheHelperRedPointHint()
    {
        string today = Utils.FormatTimeToDay (NetServerTime.inst.ServerTimestamp);
        PlayerPrefsEx.SetStringByUid (HELPER_ENTRANCE_RED_POINT, today + ":" + 1);
    }

    /// <summary>
    /// Always replaces cacheData with a fresh default instance, so a missing string or a wrong part
    /// count hands back all defaults rather than a partly filled caller object.
    /// </summary>
    public void GetHelperPopupCacheData(ref TutorialHelperPopupCacheData cacheData)
    {
        string data = PlayerPrefsEx.GetStringByUid (HELPER_POPUP_CACHE_DATA, string.Empty);
        cacheData = new TutorialHelperPopupCacheData ();
        if (!string.IsNullOrEmpty (data))
        {
            string[] dataArray = data.Split (new char [] { '|' });
            if (null != dataArray && 5 == dataArray.Length)
            {
                long typeId = 0;
                long groupId = 0;
                long sortId = 0;
                float midScrollViewPositionY = 0;
                string expandedSortStr = string.Empty;

                // A failed TryParse zeroes only its own field, and the remaining fields are still
                // applied.
                long.TryParse (dataArray [0], out typeId);
                long.TryParse (dataArray [1], out groupId);
                long.TryParse (dataArray [2], out sortId);
                // This parse and the string.Format in CacheHelperPopupCacheData both use the
                // current culture's decimal separator.
                float.TryParse (dataArray [3], out midScrollViewPositionY);
                expandedSortStr = dataArray [4];

                cacheData.typeId = typeId;
                cacheData.groupId = groupId;
                cacheData.sortId = sortId;
                cacheData.midScrollViewPositionY = midScrollViewPositionY;
                cacheData.expandedSortStr = expandedSortStr;
            }
        }
    }

    public void CacheHelperPopupCacheData (TutorialHelperPopupCacheData cacheData)
    {
        // Field order must match the indices read in GetHelperPopupCacheData. For example, 3, 12,
        // 40, -250.5 and "1,2" become "3|12|40|-250.5|1,2".
        string data = string.Format( "{0}|{1}|{2}|{3}|{4}", cacheData.typeId, cacheData.groupId, cacheData.sortId, cacheData.midScrollViewPositionY, cacheData.expandedSortStr);
        PlayerPrefsEx.SetStringByUid (HELPER_POPUP_CACHE_DATA, data);
    }

    /// <summary>
    /// Steps run in this order: null guard, record the entry, building check, close all popups,
    /// formula special cases, gotoType dispatch, and finally the success trace.
    /// </summary>
    public void Goto(AssistantMainInfo mainInfo)
    {
        if (null == mainInfo)
        {
            return;
        }
            
        Debug.Log("Goto --> " + mainInfo.id);

        // Stored before the checks so that failure traces from DoAfterCheckBuilding and
        // DoAfterCheckAlliance include this entry.
        clickCacheData.mainInfo = mainInfo;
        if (!DoAfterCheckBuilding (mainInfo))
        {
            return;
        }

        // Runs only after the building check passes, so a failed check leaves the current popups
        // open.
        UIManager.inst.CloseAllPopup(null);

        // These two formulas open the panel only for alliance members, then return, skipping the
        // gotoType switch and the success trace.
        if (mainInfo.formula == "alliance_research_donate" || mainInfo.formula == "alliance_spirit_store")
        {
            if (DoAfterCheckAlliance ())
            {
                Handle2UIPanel (mainInfo);
            }
            return;
        }
        else if (mainInfo.formula == "alliance_celebration")
        {
            // The handler runs as the alliance-check callback and the returned flag is ignored.
            // There is no success trace on this path.
            DoAfterCheckAlliance (Handle2ValhallaPanel);
            return;
        }
        else if (mainInfo.formula == "alliance_hero_hall_sacrifice")
        {
            DoAfterCheckAlliance (Handle2ValhallaSacrificePanel);
            return;
        }
        else if (mainInfo.formula == "idle_build_queue")
        {
            // Unlike the other special cases, this one does not return, so the gotoType switch and
            // success trace still run afterwards.
            Handle2BuildQueue ();
        }
        else if (mainInfo.formula == "casino_free_times")
        {
            Handle2CasinoPanel ();
            return;
        }

        // A gotoType matching no case does nothing here, but the success trace below still runs.
        switch (mainInfo.gotoType)
        {
        case GotoType.DIALOG:
        case GotoType.POPUP:
            Handle2UIPanel (mainInfo);
            break;
        case GotoType.RESOURCE_COLLECT:
            Handle2ResourceCollect ();
            break;
        case GotoType.RESOURCE_GATHER:
            Handle2ResourceGather();
            break;
        case GotoType.DUNGEON_POPUP:
            Handle2DungeonPopup ();
            break;
        case GotoType.MERLIN_TOWER_DIALOG:
            Handle2MerlinTowerDialog ();
            break;
        case GotoType.DAILY_IAP:
            Handle2DailyIapPanel (mainInfo);
            break;
        case GotoType.IAP:
            Handle2IapPanel (mainInfo);
            break;
        case GotoType.LUCKY_ARCHER:
            Handle2LuckyArcherPanel ();
            break;
        }

        // Logged even when a handler has already traced a failure, such as a missing IAP package,
        // so one click can produce two records.
        TraceClickGoto ("success");
        return;
    }

    private void TraceClickGoto(string result)
    {
        // Skipped unless every tab and the entry are cached. The log carries server time, the loc
        // keys of the three tabs and the entry, and the result text.
        if (clickCacheData.typeInfo != null && clickCacheData.groupInfo != null && clickCacheData.sortInfo != null && clickCacheData.mainInfo != null)
        {
            OperationTrace.TraceClick (ClickArea.TutorialHelper + "Goto", Utils.Hash (
                    "click_time", NetServerTime.inst.ServerTimestamp,
                    "top_tab", Instance.clickCacheData.typeInfo.locKey,
                    "right_tab", Instance.clickCacheData.groupInfo.locKey,
                    "mid_tab", clickCacheData.sortInfo.locKey,
                    "goto", clickCacheData.mainInfo.locKey,
                    "result", result
                ));
        }
    }

    /// <summary>
    /// Only idle_research_queue, which needs a university, and alliance_trade, which needs a
    /// marketplace, are checked, and other formulas pass. On failure it shows a toast, traces the
    /// localized toast text and returns false. The optional action runs only on success.
    /// </summary>
    private bool DoAfterCheckBuilding(AssistantMainInfo mainInfo, Action action = null)
    {
        bool ret = true;
        CityManager.BuildingItem buildingItem = null;
        if (mainInfo != null)
        {
            switch (mainInfo.formula)
            {
                case "idle_research_queue":
                    buildingItem = CityManager.inst.GetBuildingFromType ("university");
                    if (buildingItem == null)
                    {
                        ret = false;
                    }
                    break;
                case "alliance_trade":
                    buildingItem = CityManager.inst.GetBuildingFromType ("marketplace");
                    if (buildingItem == null)
                    {
                        ret = false;
                    }
                    break;
            }
        }

        if (!ret)
        {
            UIManager.inst.toast.Show (Utils.XLAT ("toast_must_build_that_building"), null, 3f, true);
            TraceClickGoto (Utils.XLAT ("toast_must_build_that_building"));
            return false;
        }

        if (null != action)
        {
            action ();
        }

        return true;
    }

    private bool DoAfterCheckAlliance(Action action = null)
    {
        // Any allianceId of zero or below counts as no alliance. It shows a two-button notice
        // whose yes button opens the join dialog, traces the notice, and returns false without
        // running action.
        if (PlayerData.inst.allianceId <= 0)
        {
            MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
            param.title = Utils.XLAT ("id_uppercase_notice");
            param.content = Utils.XLAT ("tutorial_helper_notice_join_alliance");
            param.yes = Utils.XLAT ("id_join_alliance");
            param.no = Utils.XLAT ("id_uppercase_cancel");
            param.style = MessageBoxWith2Buttons.Style.BlueRed;
            param.yesCallback = () => {
                UIManager.inst.OpenDlg ("Alliance/AllianceJoinDlg", null, true, true, true);
            };
            UIManager.inst.OpenPopup ("MessageBoxWith2Buttons", param);
            TraceClickGoto (Utils.XLAT ("tutorial_helper_notice_join_alliance"));
            return false;
        }
        else
        {
            if (null != action)
            {
                action ();
            }
        }

        return true;
    }

    private void Handle2DailyIapPanel(AssistantMainInfo mainInfo)
    {
        // The popup opens only when some daily package id equals para1. Otherwise only a trace is
        // written.
        bool hasAvaliable = HasDailyIapGuide(mainInfo);
        if (hasAvaliable)
        {
            UIManager.inst.OpenPopup ("IAP/IAPDailyRechargePopup", null);
        }
        else
        {
            TraceClickGoto ("No daily iap package avaliable!!!");
        }
    }

    /// <summary>
    /// Exact match between package id and mainInfo.para1. A null package list or no match gives
    /// false.
    /// </summary>
    public bool HasDailyIapGuide(AssistantMainInfo mainInfo)
    {
        List<IAPDailyRechargePackage> allPackages = IAPDailyRechargePackagePayload.Instance.GetDailyRechargePackages ();
        if (null != allPackages)
        {
            for (int i = 0; i < allPackages.Count; i++)
            {
                if (allPackages [i].id == mainInfo.para1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void Handle2LuckyArcherPanel()
    {
        // The same method is passed as both callbacks, so it runs whether or not a mode switch was
        // needed.
        DoInGameMode (GameEngine.GameMode.CityMode, Guild2LuckyArcherPanel, Guild2LuckyArcherPanel);
    }

    private void Guild2LuckyArcherPanel()
    {
        MarksmanPayload.Instance.ShowFirstMarksmanScene ();
    }

    /// <summary>
    /// Opens the recommended-package dialog for the first available package whose group matches the
    /// server group id for this entry, with fixPackage set so the dialog stays on that package.
    /// With no match it only traces.
    /// </summary>
    private void Handle2IapPanel(AssistantMainInfo mainInfo)
    {
        long iapGroupId = 0;
        // An entry missing from the progress data leaves iapGroupId at 0, so only packages in
        // group 0 can match.
        GetIapGroupId (mainInfo.internalId, ref iapGroupId);
        List<IAPStorePackage> allPackages = IAPStorePackagePayload.Instance.GetAvailablePackages ();
        if (null != allPackages)
        {
            for (int i = 0; i < allPackages.Count; i++)
            {
                if (allPackages [i].group.internalId == iapGroupId)
                {
                    IAPRecommendedPackageDialog.Parameter param = new IAPRecommendedPackageDialog.Parameter ();
                    param.package = allPackages [i];
                    param.fixPackage = true;
                    UIManager.inst.OpenDlg ("IAP/IAPRecommendedPackageDialog", param, true, true, true);
                    return;
                }
            }
        }
        TraceClickGoto ("No iap package avaliable!!!");
    }

    /// <summary>
    /// Same lookup as Handle2IapPanel without opening anything, so the two loops need to match for
    /// the guide to agree with the click.
    /// </summary>
    public bool HasAvaliablePackage(AssistantMainInfo mainInfo)
    {
        long iapGroupId = 0;
        GetIapGroupId (mainInfo.internalId, ref iapGroupId);
        List<IAPStorePackage> allPackages = IAPStorePackagePayload.Instance.GetAvailablePackages ();
        if (null != allPackages)
        {
            for (int i = 0; i < allPackages.Count; i++)
            {
                if (allPackages [i].group.internalId == iapGroupId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void Handle2ValhallaSacrificePanel()
    {
        Guide2ValhallaSacrificePanel ();
    }

    private void Guide2ValhallaSacrificePanel()
    {
        // When Valhalla cannot be opened, a toast is shown and nothing is traced.
        if (!ValhallaPayload.Instance.CanOpenValhalla())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_hall_not_there"), null, 3f, false);
            return;
        }

        ValhallaPayload.Instance.OpenValhallaFunction ("Valhalla/ValhallaCeremonyDlg", null);
    }

    private void Handle2ValhallaPanel()
    {
        Guide2ValhallaPanel ();
    }

    private void Guide2ValhallaPanel()
    {
        // Same availability check and toast as the sacrifice path, but it opens the main Valhala
        // UI instead of the ceremony dialog.
        if (!ValhallaPayload.Instance.CanOpenValhalla())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_hall_not_there"), null, 3f, false);
            return;
        }

        ValhallaPayload.Instance.OpenValhallaMainUI ();
    }

    private void Handle2BuildQueue()
    {
        DoInGameMode (GameEngine.GameMode.CityMode, Guide2BuildQueue, Guide2BuildQueue);
    }

    /// <summary>
    /// Prefers the normal build queue, then the addition queue, by sending LinkerHub a focus-button
    /// command naming BuildNormal or BuildAddition. When both are full it only traces.
    /// </summary>
    private void Guide2BuildQueue()
    {
        if (!BuildQueueManager.Instance.IsNormalQueueFull ())
        {
            string param = "{\"classname\":\"LPFocusButton\",\"content\":\"{\\\"buttonName\\\":\\\"BuildNormal\\\"}\"}";
            LinkerHub.Instance.Distribute (param);
        }
        else if (!BuildQueueManager.Instance.IsAdditionQueueFull (0d))
        {
            string param = "{\"classname\":\"LPFocusButton\",\"content\":\"{\\\"buttonName\\\":\\\"BuildAddition\\\"}\"}";
            LinkerHub.Instance.Distribute (param);
        }
        else
        {
            TraceClickGoto ("Build queue is full!!!");
        }
    }

    private void Handle2CasinoPanel()
    {
        DoInGameMode (GameEngine.GameMode.CityMode, Guide2CasinoPanel, Guide2CasinoPanel);
    }

    private void Guide2CasinoPanel()
    {
        CasinoFunHelper.Instance.ShowFirstCasinoScene ();
    }

    private void Handle2DungeonPopup()
    {
        DoInGameMode (GameEngine.GameMode.CityMode, Guide2DungeonPopup, Guide2DungeonPopup);
    }

    private void Guide2DungeonPopup()
    {
        // Looks up dragon knight data at index 0. When none exists, it toasts, traces, and mounts
        // a hint on the dragon knight building if one is found under the city's building root,
        // without opening the dungeon.
        DB.DragonKnightData data = DB.DBManager.inst.DB_DragonKnight.GetDragonKnightData (0);
        if (null == data)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_knight_not_summoned_yet"), null, 3f, true);
            TraceClickGoto (Utils.XLAT ("toast_dragon_knight_not_summoned_yet"));

            var knight = CitadelSystem.inst.BuildingRoot.GetComponentInChildren<BuildingControllerDragonKnight>();
            if (null != knight)
            {
                LinkerHub.Instance.MountHint (knight.transform, 0, null);
            }

            return;
        }

        DragonKnightUtils.ShowDungeonScene (DungeonLeaveType.None, false);
    }

    private void Handle2MerlinTowerDialog ()
    {
        DoInGameMode (GameEngine.GameMode.CityMode, Guide2MerlinTowerDialog, Guide2MerlinTowerDialog);
    }

    private void Guide2MerlinTowerDialog ()
    {
        // The decision is made inside the response callback from the payload's state. Activity on
        // and tower Opened opens the dialog. Activity on but not opened shows a toast with
        // OpenLevel as parameter "0". Activity off shows a different toast.
        MerlinTowerPayload.Instance.SendGetUserInfoRequest((bool ret, object data) =>
            {
                if (MerlinTowerPayload.Instance.IsActivityOn)
                {
                    if (MerlinTowerState.Opened == MerlinTowerPayload.Instance.TowerState)
                    {
                        UIManager.inst.OpenDlg("MerlinTower/MerlinTowerDlg", null, true, true, true);
                    }
                    else
                    {
                        Dictionary<string, string> para = new Dictionary<string, string> ();
                        para.Add ("0", MerlinTowerPayload.Instance.OpenLevel.ToString ());
                        string toast = ScriptLocalization.GetWithPara("toast_tower_stronghold_low", para, true);
                        UIManager.inst.toast.Show(toast, null, 3f, false);
                        TraceClickGoto (toast);
                    }
                }
                else
                {
                    UIManager.inst.toast.Show(ScriptLocalization.Get("toast_tower_mine_unable_to_go", true), null, 3f, false);
                    TraceClickGoto(ScriptLocalization.Get("toast_tower_mine_unable_to_go", true));
                }
            }, true);
    }

    /// <summary>
    /// When not already in mode, it covers the screen with clouds, switches mode inside the cloud
    /// callback, then runs actionAfterInMode. Otherwise it runs actionInMode at once. Every caller
    /// here passes the same method for both.
    /// </summary>
    private void DoInGameMode(GameEngine.GameMode mode, Action actionAfterInMode, Action actionInMode)
    {
        if (GameEngine.Instance.CurrentGameMode != mode)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
                {
                    GameEngine.Instance.CurrentGameMode = mode;
                    if (null != actionAfterInMode)
                    {
                        actionAfterInMode();
                    }
                });
        }
        else
        {
            if (null != actionInMode)
            {
                actionInMode();
            }
        }
    }

    private void Handle2ResourceGather()
    {
        // The city location is read before any mode switch and captured for the delayed lookup.
        Coordinate cor = PlayerData.inst.playerCityData.cityLocation;
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
                {
                    GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
                    // After switching to PVP, it waits 1.5 seconds before searching for the
                    // nearest farm or sawmill tile. No tile found means no move and no hint.
                    Utils.ExecuteInSecs(1.5f, () =>
                        {
                            TileData td = PVPMapData.MapData.GetSingleNearFarmOrSwamill(cor);
                            if (null != td)
                            {
                                PVPSystem.Instance.Map.GotoLocation(td.Location, true);
                                Link2ResourceTile(td);
                            }
                        });
                });
        }
        else
        {
            TileData td = PVPMapData.MapData.GetSingleNearFarmOrSwamill(cor);
            if (null != td)
            {
                PVPSystem.Instance.Map.GotoLocation(td.Location, true);
                Link2ResourceTile(td);
            }
        }
    }

    /// <summary>
    /// The hint is instantiated only once and then reused. Each call reactivates it, reparents it
    /// under the map's Resources, resets it with Init(0), places it at the tile position at half
    /// scale, and puts every child sprite on the "HUD" sorting layer.
    /// </summary>
    private void Link2ResourceTile(TileData td)
    {
        if (null == _hint)
        {
            _hint = UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad(HINT_RES, null)) as GameObject;
        }
        _hint.SetActive(true);
        _hint.transform.parent = PVPSystem.Instance.Map.Resources;
        HintPrefab hintPrefab = _hint.GetComponent<HintPrefab>();
        hintPrefab.Init(0);
        _hint.transform.localPosition = td.Position;
        _hint.transform.localScale = Vector3.one * 0.5f;
        SpriteRenderer[] renders = _hint.transform.GetComponentsInChildren<SpriteRenderer>();
        if (null != renders)
        {
            for (int i = 0; i < renders.Length; i++)
            {
                renders [i].sortingLayerName = "HUD";
            }
        }
    }

    public void HideResourceTileHint()
    {
        // Only deactivates the hint, so the next Link2ResourceTile reuses the same object.
        NGUITools.SetActive(_hint, false);
    }

    /// <summary>
    /// Empty para1 opens nothing. Empty para2 or an empty TypeClass opens para1 with no parameter.
    /// Otherwise it creates the parameter object named by TypeClass by reflection and fills its
    /// fields from GuideParamDict.
    /// </summary>
    private void Handle2UIPanel(AssistantMainInfo mainInfo)
    {
        if (string.IsNullOrEmpty(mainInfo.para1))
        {
            return;
        }

        if (string.IsNullOrEmpty(mainInfo.para2))
        {
            Handle2UIPanel(mainInfo.GameMode, mainInfo.gotoType, mainInfo.para1, null);
        }
        else if (!string.IsNullOrEmpty(mainInfo.TypeClass))
        {
            // Without an assembly-qualified name, Type.GetType searches only the calling assembly
            // and the core library, and a null result means no panel opens at all.
            Type type = Type.GetType(mainInfo.TypeClass);
            if (null != type)
            {
                System.Object obj = type.Assembly.CreateInstance(mainInfo.TypeClass);
                foreach (var item in mainInfo.GuideParamDict)
                {
                    // Keys with no public instance field of that name are skipped.
                    System.Reflection.FieldInfo fieldInfo = obj.GetType().GetField(item.Key);
                    if (null != fieldInfo)
                    {
                        fieldInfo.SetValue(obj, ConvertToType(item.Value, fieldInfo.FieldType));
                    }
                }

                Handle2UIPanel(mainInfo.GameMode, mainInfo.gotoType, mainInfo.para1, obj);
            }
        }
        else
        {
            Handle2UIPanel(mainInfo.GameMode, mainInfo.gotoType, mainInfo.para1, null);
        }
    }

    /// <summary>
    /// int, short, long, double and bool are converted with Convert using the current culture, so
    /// "12" for an int field becomes 12 and "true" for a bool field becomes true. Unparsable text
    /// makes Convert throw. Any other field type receives the raw string.
    /// </summary>
    private System.Object ConvertToType(string dataValue, Type toType)
    {
        System.Object o = null;
        if (toType == typeof(int))
        {
            o = System.Convert.ToInt32(dataValue);
        }
        else if (toType == typeof(short))
        {
            o = System.Convert.ToInt16(dataValue);
        }
        else if (toType == typeof(long))
        {
            o = System.Convert.ToInt64(dataValue);
        }
        else if (toType == typeof(double))
        {
            o = System.Convert.ToDouble(dataValue);
        }
        else if (toType == typeof(bool))
        {
            o = System.Convert.ToBoolean(dataValue);
        }
        else
        {
            o = dataValue;
        }
        return o;
    }

    /// <summary>
    /// When gameMode is "city" or "pvp" and differs from the current mode, it switches behind
    /// clouds first. Any other gameMode value opens the panel in the current mode.
    /// </summary>
    public void Handle2UIPanel(string gameMode, string gotoType, string panelPath, object obj)
    {
        if (gameMode == SupportGameMode.CITY && GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
                {
                    GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
                    Handle2UIPanel(gotoType, panelPath, obj);
                });
        }
        else if (gameMode == SupportGameMode.PVP && GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
                {
                    GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
                    Handle2UIPanel(gotoType, panelPath, obj);
                });
        }
        else
        {
            Handle2UIPanel(gotoType, panelPath, obj);
        }
    }

    private void Handle2UIPanel(string gotoType, string panelPath, object obj)
    {
        // obj is cast with as, so a parameter object of the wrong base type reaches the UI as
        // null. Any gotoType other than dialog or popup opens nothing.
        if (gotoType == GotoType.DIALOG)
        {
            UIManager.inst.OpenDlg(panelPath, obj as UI.Dialog.DialogParameter, true, true, true);
        }
        else if (gotoType == GotoType.POPUP)
        {
            UIManager.inst.OpenPopup(panelPath, obj as UI.Popup.PopupParameter);
        }
    }

    /// <summary>
    /// Focuses the first resource building type the player has built, switching to city mode first
    /// if needed. For example, no farm but a lumber mill focuses lumber_mill. Nothing happens when
    /// none is built.
    /// </summary>
    private void Handle2ResourceCollect()
    {
        for (int i = 0; i < _resourceTypes.Length; i++)
        {
            int level = CityManager.inst.GetHighestBuildingLevelFor(_resourceTypes[i]);
            if (level > 0)
            {
                // A nested JSON command for LinkerHub whose inner content is an escaped JSON
                // string naming the building type.
                string param = "{\"classname\":\"LPFocusBuilding\",\"content\":\"{\\\"buildingType\\\":\\\"" + _resourceTypes [i] + "\\\"}\"}";
                if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
                {
                    UIManager.inst.Cloud.CoverCloud(() =>
                        {
                            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
                            LinkerHub.Instance.Distribute (param);
                        });
                }
                else
                {
                    LinkerHub.Instance.Distribute (param);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Runs the same scan as Handle2ResourceCollect, so it is true exactly when that handler would
    /// focus a building.
    /// </summary>
    public bool IsResourceCollectGuideShow()
    {
        for (int i = 0; i < _resourceTypes.Length; i++)
        {
            int level = CityManager.inst.GetHighestBuildingLevelFor(_resourceTypes[i]);
            if (level > 0)
            {
                return true;
            }
        }
        return false;
    }
}
