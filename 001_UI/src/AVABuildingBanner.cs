using UnityEngine;
using DB;

public class AVABuildingBanner : SpriteBanner
{
    // Fields ...
    public GameObject Root;
    public PVPAllianceSymbol AllianceSymbol;
    public TextMesh TextAlliance;
    public TextMesh TextScore;
    public UISpriteMeshProgressBar ProgressTime;
    public TextMesh TextTime;
    public GameObject GoSuperDefend;
    public GameObject BuildingState;

    /// <summary>
    /// Owning alliance of the cached tile, set in UpdateUI; when it is null, UpdateProgress changes
    /// nothing and Root stays hidden.
    /// </summary>
    private DB.AllianceData _allianceData;
    private TileData _tileData;
    //----------------------------------------
    private void OnEnable()
    {
        // The tick handler is added here and removed in OnDisable, so an enabled banner has one
        // subscription and a disabled banner gets no ticks.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }
    }

    private void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    /// <summary>
    /// Runs each second from the oscillator and redraws the countdown, score rate and super-defend
    /// marker from the tile and alliance that UpdateUI cached.
    /// </summary>
    private void OnSecond(int second)
    {
        UpdateProgress();
        UpdateSuperDefend();
    }

    public override void UpdateUI(TileData tile)
    {
        
        base.UpdateUI(tile);
        _tileData = tile;
        // The tile's owner id decides the whole banner: if no alliance is found for it, Root is
        // hidden, and the per-second progress refresh then does nothing.
        _allianceData = DBManager.inst.DB_Alliance.Get(tile.TileAllianceID);
        if (_allianceData != null)
        {
            Utils.SetActive(Root, true);
            TextAlliance.text = _allianceData.allianceFullName;
            this.AllianceSymbol.SetSymbols(_allianceData.allianceSymbolCode);
            // These two are also called right away here, so the banner is filled at once instead
            // of waiting for the next tick.
            UpdateProgress();
            UpdateSuperDefend();

        }
        else
        {
            Utils.SetActive(Root, false);
        }

        if (_tileData != null)
        {
            long allianceId = _tileData.TileAllianceID;
            // Picks the BuildingState tint. A non-positive owner id calls Grey with false.
            // Otherwise the owner is checked against the blue side of the 1v1 data: blue if it is
            // on that side, red if not.
            if (allianceId <= 0)
            {
                GreyUtility.Grey(BuildingState, false);
            }
            else if (ActivityManager.Instance.alliance1v1Data.IsAllianceBlue(allianceId))
            {
                GreyUtility.Custom(BuildingState, ColorConstant.Blue);
            }
            else
            {
                GreyUtility.Custom(BuildingState, ColorConstant.Red);
            }
        }
    }

    private void UpdateProgress()
    {
        if (_allianceData != null)
        {
            // Remaining time, progress fraction and score speed all come from
            // Alliance1v1MapManager for the cached tile. The time is formatted and the speed
            // turned into a string, and each is passed after "0" in its localized text.
            long leftTime = Alliance1v1MapManager.Instance.GetBuildingScoreLeftTime(_tileData);
            float progress = Alliance1v1MapManager.Instance.GetBuildingScoreProgress(_tileData);
            long speed = Alliance1v1MapManager.Instance.GetBuildingScoreSpeed(_tileData);
            ProgressTime.SetProgress(progress);
            TextTime.text = Utils.XLAT("building_alliance_fight_fortress_points_gain_boost", "0", Utils.FormatTime(leftTime, false, false, true));
            TextScore.text = Utils.XLAT("building_alliance_fight_occupy_points","0",speed.ToString());
        }
    }

    private void UpdateSuperDefend()
    {
        // The marker shows whenever the tile's SuperDefend value is above zero and is hidden at
        // zero or below.
        bool superDef = _tileData.SuperDefend > 0;
        Utils.SetActive(GoSuperDefend, superDef);
    }
}
