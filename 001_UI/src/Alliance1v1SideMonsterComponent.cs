/*
 * Shows one configured monster row of the side panel, with its layout chosen by tier. Low rows
 * show march state, remaining count and reset countdown; medium rows show a status text and a
 * countdown slider; high rows show march state and a hint. Initialize binds the config entry and
 * toggles widgets, SetData fills state from the map manager and then runs OnSecond, and OnSecond
 * refreshes countdowns from server time. OnGoToClick moves the map to the monster, and low-tier
 * searches go through a cooldown shared by every row.
 */
using UnityEngine;
using UI;

public class Alliance1v1SideMonsterComponent : MonoBehaviour
{
    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UILabel _labelName;
    [SerializeField]
    private UILabel _labelMedium;
    [SerializeField]
    private UISlider _sliderProgress;
    [SerializeField]
    private UILabel _labelProgress;
    [SerializeField]
    private UILabel _labelRemainCount;
    [SerializeField]
    private UILabel _labelResetTime;
    [SerializeField]
    private UILabel _labelState;
    [SerializeField]
    private UILabel _labelHint;

    public Alliance1v1MonsterInfo Info
    {
        get;
        private set;
    }

    /// <summary>
    /// Static, so one search cooldown covers all low monster rows together rather than each row on
    /// its own.
    /// </summary>
    private static long _requestTimeStamp;

    public void Initialize(Alliance1v1MonsterInfo info)
    {
        Info = info;
        BuilderFactory.Instance.HandyBuild(_texIcon, info.ImagePath, null);
        _labelName.text = info.LocName;
        bool isLow = info.IsLow;
        bool isMedium = info.IsMedium;
        bool isHigh = info.IsHigh;
        // Widget visibility comes from the tier flags; the state label is used by both low and
        // high rows.
        _labelRemainCount.gameObject.SetActive(isLow);
        _labelResetTime.gameObject.SetActive(isLow);
        _labelState.gameObject.SetActive(isLow || isHigh);
        _labelHint.gameObject.SetActive(isHigh);
        _labelMedium.gameObject.SetActive(isMedium);
        _sliderProgress.gameObject.SetActive(isMedium);
    }

    public void SetData()
    {
        if (Info.IsLow)
        {
            // Normal and elite low monsters each have their own march ID and remaining count; a
            // march ID above zero means a march is under way and turns the state green.
            long march = Info.IsNormalLow ? Alliance1v1MapManager.Instance.LowNormalMonsterMarchID : Alliance1v1MapManager.Instance.LowEliteMonsterMarchID;
            _labelState.text = march > 0 ? Utils.XLAT("event_alliance_bar_marching") : Utils.XLAT("event_alliance_fight_monster_not_march_description");
            _labelState.color = march > 0 ? ColorConstant.Green : ColorConstant.White;

            long count = Info.IsNormalLow ? Alliance1v1MapManager.Instance.LowNormalMonsterCount : Alliance1v1MapManager.Instance.LowEliteMonsterCount;
            _labelRemainCount.text = Utils.XLAT("event_alliance_fight_remaining", "0", count);
            // Cleared here and filled by OnSecond, so it stays empty during the preparation phase.
            _labelResetTime.text = string.Empty;
        }
        else if (Info.IsMedium)
        {
            // Medium rows start as not born with the slider hidden; OnSecond overwrites this only
            // for the current or next medium monster, and only once preparation is over.
            _labelMedium.text = Utils.XLAT("event_alliance_fight_monster_not_born_description");
            Utils.SetActive(_sliderProgress.gameObject, false);
        }
        else if (Info.IsHigh)
        {
            bool hasMarch = Alliance1v1MapManager.Instance.HasMarchToHighMonster();
            _labelState.text = hasMarch ? Utils.XLAT("event_alliance_bar_marching") : Utils.XLAT("event_alliance_fight_monster_not_march_description");
            _labelState.color = hasMarch ? ColorConstant.Green : ColorConstant.White;
        }

        OnSecond();
    }

    public void OnSecond()
    {
        if (Info.IsLow)
        {
            if (!Alliance1v1MapManager.Instance.CheckInPreparationPhase())
            {
                // Remaining time is the refresh timestamp minus server time, formatted for the
                // reset label.
                long nextTime = Alliance1v1MapManager.Instance.LowMonsterRefreshTime - NetServerTime.inst.ServerTimestamp;
                string timeText = Utils.FormatTime(nextTime, false, false, true);
                _labelResetTime.text = Utils.XLAT("event_alliance_fight_reset", "0", timeText);
            }
        }
        else if (Info.IsMedium && !Alliance1v1MapManager.Instance.CheckInPreparationPhase())
        {
            bool isFirst = Alliance1v1MapManager.Instance.CheckIsFirstMediumMonster(Info.internalId);
            // The current medium monster shows its escape countdown while its vanish time is still
            // ahead; after that, the text falls back to not born for the first monster and escaped
            // for any later one.
            if (Info.internalId == Alliance1v1MapManager.Instance.MediumMonsterCurrentInternalID)
            {
                long vanishTime = Alliance1v1MapManager.Instance.MediumMonsterVanishTime - NetServerTime.inst.ServerTimestamp;
                if (vanishTime > 0)
                {
                    _labelMedium.text = Utils.XLAT("event_alliance_fight_monster_appear", "0", Info.LocName);

                    string timeText = Utils.FormatTime(vanishTime, false, false, true);
                    _labelProgress.text = Utils.XLAT("event_alliance_fight_monster_escape_time", "0", timeText);
                    // Slider fraction is remaining time over the full existence time; for example,
                    // 150 left of 600 gives 0.25.
                    _sliderProgress.value = vanishTime * 1f / Alliance1v1MapManager.MEDIUM_EXIST_TIME;
                    Utils.SetActive(_sliderProgress.gameObject, true);
                }
                else
                {
                    if (isFirst)
                    {
                        _labelMedium.text = Utils.XLAT("event_alliance_fight_monster_not_born_description");
                    }
                    else
                    {
                        _labelMedium.text = Utils.XLAT("event_alliance_fight_monster_escape_description");
                    }
                    Utils.SetActive(_sliderProgress.gameObject, false);
                }
            }
            else if (Info.internalId == Alliance1v1MapManager.Instance.MediumMonsterNextInternalID)
            {
                long refreshTime = Alliance1v1MapManager.Instance.MediumMonsterRefreshTime - NetServerTime.inst.ServerTimestamp;
                if (refreshTime > 0)
                {
                    string timeText = Utils.FormatTime(refreshTime, false, false, true);
                    _labelProgress.text = Utils.XLAT("event_alliance_fight_monster_appearance_time", "0", timeText);
                    // The first medium monster is measured against the initial refresh time and
                    // later ones against the interval between refreshes, so the slider empties as
                    // the appearance nears.
                    _sliderProgress.value = refreshTime * 1f / (isFirst ? Alliance1v1MapManager.MEDIUM_REFRESH_TIME : Alliance1v1MapManager.MEDIUM_REFRESH_INTERVAL_TIME);
                    Utils.SetActive(_sliderProgress.gameObject, true);
                }
                else
                {
                    Utils.SetActive(_sliderProgress.gameObject, false);
                }

                if (isFirst)
                {
                    _labelMedium.text = Utils.XLAT("event_alliance_fight_monster_not_born_description");
                }
                else
                {
                    _labelMedium.text = Utils.XLAT("event_alliance_fight_monster_escape_description");
                }
            }
        }
    }

    public void OnGoToClick()
    {
        if (Info.IsHigh)
        {
            PVPSystem.Instance.Map.GotoLocation(Alliance1v1MapManager.Instance.CurrentHighMonsterCoord);
        }
        else if (Info.IsMedium)
        {
            Coordinate coord;
            // Medium rows of type 3 jump to the A coordinate; any other medium type goes to B.
            if (Info.type == 3)
            {
                coord = Alliance1v1MapManager.Instance.MediumMonsterACoord;
            }
            else
            {
                coord = Alliance1v1MapManager.Instance.MediumMonsterBCoord;
            }
            PVPSystem.Instance.Map.GotoLocation(coord);
        }
        else if (Info.IsLow)
        {
            // A new nearest-monster search is sent only when more than 3 has passed on the server
            // timestamp since the last search from any row; otherwise a cooldown toast is shown.
            if (NetServerTime.inst.ServerTimestamp - _requestTimeStamp > 3)
            {
                _requestTimeStamp = NetServerTime.inst.ServerTimestamp;
                // The map moves only if the manager reports that a monster was found.
                Alliance1v1MapManager.Instance.RequestNearestMonster(Info.type, (found, coord) => {
                    if (found)
                    {
                        PVPSystem.Instance.Map.GotoLocation(coord);
                    }
                });
            }
            else
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_monster_search_cd"));
            }
        }
    }
}
