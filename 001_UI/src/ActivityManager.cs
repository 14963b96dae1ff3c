using System;
using System.Collections;
using System.Collections.Generic;
using UI;

/// <summary>
/// Holds the data of every timed event; each event's own manager decodes the server's data into
/// it and calls ActivityDataUpdated so the HUDs that listen refresh. Also keeps which activity
/// center entries the player has opened, for their red points.
/// </summary>
public class ActivityManager
{
    private static ActivityManager _instance;

    public static ActivityManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ActivityManager();
            return _instance;
        }
    }

    public event Action onActivityDataUpdate;

    public Alliance1v1ActivityData alliance1v1Data = new Alliance1v1ActivityData();
    public AllianceWarActivityData allianceWar = new AllianceWarActivityData();
    public PeakednessBattleActivityData PeakednessBattle = new PeakednessBattleActivityData();
    public DemonSnipeActivityData demonSnipeActivityData = new DemonSnipeActivityData();
    public GoldBoxActivityData goldBoxActivityData = new GoldBoxActivityData();
    public MagicLadderActivityData magicLadderData = new MagicLadderActivityData();
    public FortuneHeraldActivityData fortuneHeraldData = new FortuneHeraldActivityData();
    public ThreeYearActivityData threeYearActivityData = new ThreeYearActivityData();
    public StrengthProveActivityData strengthProveData = new StrengthProveActivityData();
    public AlliancePveActivityData alliancePveData = new AlliancePveActivityData();
    public ActivityBaseData dkArenaActivity = new ActivityBaseData();
    public KingdomWarActivityData kingdomWarData = new KingdomWarActivityData();
    public KingdomRevolutionActivityData krData = new KingdomRevolutionActivityData();
    public HeroExpeditionActivityData heroExpeditionData = new HeroExpeditionActivityData();
    public KingdomQuestActivityData kingdomQuestData = new KingdomQuestActivityData();
    public VIPPackageActivityData vipPackageData = new VIPPackageActivityData();
    public bool isWonderWarInProgress
    {
        get { return kingdomWarData != null && kingdomWarData.IsInWar; }
    }

    /// <summary>Another kingdom can be invaded while the kingdom war is in its fighting stage.</summary>
    public bool CanInvade(long kingdomId)
    {
        return kingdomId != PlayerData.inst.playerCityData.cityLocation.K && kingdomWarData != null
            && kingdomWarData.IsInWar && kingdomWarData.IsFightingState;
    }

    /// <summary>When the knights' calendar last opened by itself (AutoOpenManager stores it).</summary>
    public int loc_knightShowTime
    {
        get { return PlayerPrefsEx.GetIntByUid("activity_kngith_start_show_time", 0); }
    }

    /// <summary>When the monthly special store last opened by itself (AutoOpenManager stores it).</summary>
    public int loc_monthlySpecialTime
    {
        get { return PlayerPrefsEx.GetIntByUid("monthly_special_show_time", 0); }
    }

    /// <summary>When the player last opened the activity center.</summary>
    public int CenterOpenTime
    {
        get { return PlayerPrefsEx.GetIntByUid("activity_center_open_time", 0); }
    }

    /// <summary>An event that started after the player last opened the activity center.</summary>
    public bool HasNewActivty
    {
        get
        {
            foreach (ActivityBaseData data in AllData())
            {
                if (!data.IsEmpty() && data.IsStart() && data.StartTime > CenterOpenTime)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Takes the server's event data, keyed by event ("gold_box", "ava_1v1", "demon_snipe",
    /// "kingdom_quest", "hero_expedition", "vip_package", "magic_ladder", "fortune_herald",
    /// "strength_prove", "kingdom_revival", "invasion", "dk_arena"), and tells the listeners.
    /// </summary>
    public void Decode(Hashtable source)
    {
        if (source == null)
            return;
        foreach (KeyValuePair<string, ActivityBaseData> pair in DataByKey())
        {
            if (source.ContainsKey(pair.Key))
                pair.Value.Decode(source[pair.Key] as Hashtable);
        }
        if (source.ContainsKey("glory_callback"))
            GloryCallbackActivityPayload.Instance.Decode(source["glory_callback"] as Hashtable);
        if (source.ContainsKey("season_ticket"))
            DecodeSeasonTicket(source["season_ticket"] as Hashtable);
        if (source.ContainsKey("fate_seal"))
            DestinySealManager.Instance.Decode(source["fate_seal"] as Hashtable);
        if (source.ContainsKey("diy"))
            LotteryDiyPayload.Instance.Decode(source["diy"] as Hashtable);
        if (source.ContainsKey("pay_rebate_14_stage"))
            RebateByRechargePayload.Instance.Decode(source["pay_rebate_14_stage"] as Hashtable);
        if (source.ContainsKey("dungeon_chapter"))
            DungeonChapterPayload.Instance.Decode(source["dungeon_chapter"] as Hashtable);
        if (onActivityDataUpdate != null)
            onActivityDataUpdate();
    }

    /// <summary>The season pass's activity ("season_ticket") goes to SeasonTicketManager, whose listeners are told.</summary>
    private void DecodeSeasonTicket(Hashtable data)
    {
        SeasonTicketActivityInfo info = SeasonTicketManager.Instance.SeasonTicketActivityInfo ?? new SeasonTicketActivityInfo();
        info.Decode(data);
        SeasonTicketManager.Instance.SeasonTicketActivityInfo = info;
        if (SeasonTicketManager.Instance.OnSetSeasonTicketActivityInfo != null)
            SeasonTicketManager.Instance.OnSetSeasonTicketActivityInfo(info);
    }

    private Dictionary<string, ActivityBaseData> DataByKey()
    {
        Dictionary<string, ActivityBaseData> result = new Dictionary<string, ActivityBaseData>();
        result.Add("ava_1v1", alliance1v1Data);
        result.Add("demon_snipe", demonSnipeActivityData);
        result.Add("gold_box", goldBoxActivityData);
        result.Add("magic_ladder", magicLadderData);
        result.Add("fortune_herald", fortuneHeraldData);
        result.Add("strength_prove", strengthProveData);
        result.Add("invasion", alliancePveData);
        result.Add("alliance_war", allianceWar);
        result.Add("peakedness_battle", PeakednessBattle);
        result.Add("dk_arena", dkArenaActivity);
        result.Add("kingdom_quest", kingdomQuestData);
        result.Add("vip_package", vipPackageData);
        result.Add("kingdom_war", kingdomWarData);
        result.Add("kingdom_revival", krData);
        result.Add("hero_expedition", heroExpeditionData);
        result.Add("kings_road", KingsRoadMgr.Instance.KingsRoadActivityInfo);
        return result;
    }

    private IEnumerable<ActivityBaseData> AllData()
    {
        return DataByKey().Values;
    }

    public void OpenActivityCenter()
    {
        PlayerPrefsEx.SetIntByUid("activity_center_open_time", NetServerTime.inst.ServerTimestamp);
        PlayerPrefsEx.Save();
        UIManager.inst.OpenDlg("Activity/CalendarMainDlg");
    }
}
