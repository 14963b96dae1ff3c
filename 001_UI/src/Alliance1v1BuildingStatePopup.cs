/*
 * Popup describing one building tile on the alliance 1v1 map: its name, the occupying alliance,
 * the point rate, the occupation time and the time until the rate rises. OnShow reads the tile
 * from its Parameter and subscribes OnSecond to the Oscillator second tick, which OnHide removes
 * again. It also calls OnSecond(0) once, so the labels are filled before the first tick. When no
 * alliance data is found for the tile's AllianceID, static "not occupied" text with the basic
 * speed is shown, and OnSecond leaves it untouched.
 */
using System;
using DB;
using UI;
using UnityEngine;

public class Alliance1v1BuildingStatePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public TileData Tile;
    }

    public UILabel LabelTitle;

    public UILabel LabelScore;
    public UILabel LabelAlliance;
    public UILabel LabelOccupiedTime;
    public UILabel LabelScoreTime;

    private TileData _tileData;
    private AllianceData _allianceData;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // The parameter must be a Parameter carrying a Tile; the tile's Location keys the
        // buildings config lookup below.
        Parameter data = (orgParam as Parameter);
        _tileData = data.Tile;

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }

        var basic = ConfigManager.inst.DB_Alliance1v1Buildings.Get(_tileData.Location);
        LabelTitle.text = basic.LocName;
        _allianceData = DBManager.inst.DB_Alliance.Get(_tileData.AllianceID);
        if (_allianceData != null)
        {
            LabelAlliance.text = _allianceData.allianceFullName;
            LabelScoreTime.gameObject.SetActive(true);
        }
        else
        {
            long basicSpeed = Alliance1v1MapManager.Instance.GetBuildingBasicSpeed(_tileData);
            LabelScore.text = Utils.XLAT("building_alliance_fight_occupy_points", "0", basicSpeed.ToString());
            LabelAlliance.text = Utils.XLAT("building_alliance_fight_no_occupy");
            LabelOccupiedTime.text = Utils.XLAT("building_alliance_fight_no_occupy");
            LabelScoreTime.gameObject.SetActive(false);
        }
        OnSecond(0);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    void OnSecond(int second)
    {
        if (_allianceData != null)
        {
            long attSpeed = Alliance1v1MapManager.Instance.GetBuildingScoreSpeed(_tileData, false);
            long defSpeed = Alliance1v1MapManager.Instance.GetBuildingScoreSpeed(_tileData, true);
            long leftTime = Alliance1v1MapManager.Instance.GetBuildingScoreLeftTime(_tileData);
            // Occupation time is server time minus the tile's Modify_Time, e.g. 1000 - 940 = 60 s;
            // a modify time ahead of server time is clamped to 0.
            long occupyTime = NetServerTime.inst.ServerTimestamp - _tileData.Modify_Time;
            occupyTime = Math.Max(occupyTime, 0);
            LabelScore.text = Utils.XLAT("building_alliance_fight_occupy_points", "0", attSpeed.ToString());
            LabelOccupiedTime.text = Utils.FormatTime(occupyTime, false,false);
            LabelScoreTime.text = Utils.XLAT("building_alliance_fight_speed_increase_info", "0", Utils.FormatTime(leftTime, false,false), "1", defSpeed);
        }
    }
}
