/*
 * Shows one configured building row of the side panel. Initialize sets its icon and name from
 * config once, SetData reads the map manager's cached tile to show who holds it, and OnSecond
 * shows its score rate. SetData must run before OnSecond, because OnSecond reads the Data that
 * SetData stores.
 */
using UnityEngine;
using UI;

public class Alliance1v1SideBuildingComponent : MonoBehaviour
{
    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UILabel _labelName;
    [SerializeField]
    private UILabel _labelState;
    [SerializeField]
    private UILabel _labelSpeed;
    [SerializeField]
    private UILabel _labelHint;

    /// <summary>
    /// Last score speed written to the speed label, so the label text is rebuilt only when the rate
    /// changes.
    /// </summary>
    private long _speed;

    public Alliance1v1BuildingsInfo Info
    {
        get;
        private set;
    }

    public TileData Data
    {
        get;
        private set;
    }

    public void Initialize(Alliance1v1BuildingsInfo info)
    {
        Info = info;
        string imagePath = ConfigManager.inst.DB_Alliance1v1Buildings.GetImagePathByType(info.type);
        BuilderFactory.Instance.HandyBuild(_texIcon, imagePath, null);
        _labelName.text = info.LocName;
    }

    public void SetData()
    {
        // Refreshes the cached tile for this building's internalId; a TileAllianceID above zero
        // means an alliance holds it.
        Data = Alliance1v1MapManager.Instance.GetBuildingCache(Info.internalId);
        if (Data.TileAllianceID > 0)
        {
            string region = Alliance1v1MapManager.Instance.GetRegionByAllianceID(Data.TileAllianceID);
            string extraLabel = string.Empty;
            // The holder's region picks the label: "ARegion" gets the blue text and color, and any
            // other region gets the red.
            if (region == "ARegion")
            {
                extraLabel = Utils.XLAT("event_alliance_fight_garrison_blue_occupy");
                _labelState.color = ColorConstant.Blue;
            }
            else
            {
                extraLabel = Utils.XLAT("event_alliance_fight_garrison_red_occupy");
                _labelState.color = ColorConstant.Red;
            }
            // When the holder is the player's own alliance, an own-alliance note in brackets is
            // added after the blue or red text.
            if (Data.TileAllianceID == PlayerData.inst.allianceId)
            {
                extraLabel += "(" + Utils.XLAT("event_alliance_fight_score_self_alliance") + ")";
            }
            _labelState.text = extraLabel;
        }
        else
        {
            _labelState.text = Utils.XLAT("event_alliance_fight_garrison_no_occupy");
            _labelState.color = ColorConstant.White;
        }
    }

    public void OnSecond()
    {
        if (Data.TileAllianceID > 0)
        {
            long speed = Alliance1v1MapManager.Instance.GetBuildingScoreSpeed(Data);
            if (speed != _speed)
            {
                _speed = speed;
                _labelSpeed.text = Utils.XLAT("building_alliance_fight_occupy_points", "0", speed.ToString());
            }
            // Occupied buildings show the score rate and hide the hint; unoccupied ones do the
            // reverse.
            Utils.SetActive(_labelSpeed.gameObject, true);
            Utils.SetActive(_labelHint.gameObject, false);
        }
        else
        {
            Utils.SetActive(_labelSpeed.gameObject, false);
            Utils.SetActive(_labelHint.gameObject, true);
        }
    }

    public void OnGoToClick()
    {
        // The target pairs the map manager's EnterWorldID with the configured coordinates.
        Coordinate target = new Coordinate(Alliance1v1MapManager.Instance.EnterWorldID, Info.coordinateX, Info.coordinateY);
        PVPSystem.Instance.Map.GotoLocation(target);
    }
}
