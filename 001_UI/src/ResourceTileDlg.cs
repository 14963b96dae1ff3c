/*
 * Shows the local player's gathering march on one map tile and refreshes it every second. OnOpen
 * stores the tile coordinate from its Parameter, fills the panel and subscribes OnSecond to the
 * Oscillator's second event. OnClose releases the banner textures, unsubscribes and closes the
 * embedded march detail popup. Each refresh looks up the tile in the map for the current game
 * mode, then the march on it, and closes the dialog once that march is missing, belongs to someone
 * else or is no longer gathering. Gathered amount, rates and remaining time are recomputed from
 * server time on every refresh.
 */
using System.Collections.Generic;
using System;
using UI;
using UnityEngine;

public class ResourceTileDlg :  Dialog
{
    [SerializeField]
    private Panel panel;
    /// <summary>
    /// Location, tile and march from the latest refresh; the location carries over to a later open
    /// that passes no Parameter.
    /// </summary>
    private Data _data = new Data();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // A parameter of any other type keeps the old location and skips this first refresh, but
        // the second-tick subscription below still refreshes the panel.
        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _data.location = param.location;
            FreshPanel();
        }
        BuilderFactory.Instance.Build(panel.TT_noMarchTexture1, "Texture/GUI_Textures/Banner_Instrucitons_Occupy_Res_Tiles", null, true, false, true, string.Empty);
        BuilderFactory.Instance.Build(panel.TT_noMarchTexture2, "Texture/GUI_Textures/Banner_Instrucitons_Grab_Res_Tiles", null, true, false, true, string.Empty);
        // Must be balanced by the removal in OnClose, or FreshPanel keeps running every second for
        // a closed dialog.
        Oscillator.Instance.secondEvent += OnSecond;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        BuilderFactory.Instance.Release(panel.TT_noMarchTexture1);
        BuilderFactory.Instance.Release(panel.TT_noMarchTexture2);

        // Guarded so closing does not touch the Oscillator when IsAvailable reports it gone.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }

        panel.marchDetail.OnClose(new UIControler.UIParameter());
    }

    public DynamicMapData CurrentMapData
    {
        get
        {
            // Pit mode reads tiles from the pit map; every other mode uses the PVP map.
            return GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PitMode ? PitMapData.MapData : PVPMapData.MapData;
        }
    }

    public void FreshPanel()
    {
        // Tile and march are fetched again on every call, so the view follows changes to the
        // tile's data.
        _data.tileData = CurrentMapData.GetTileAt(_data.location);
        _data.marchData = DB.DBManager.inst.DB_March.Get(_data.tileData.MarchID);
        var param = new Dictionary<string, string>();
        // Resource titles take the tile level as "num"; the pit mine title passes it under the key
        // "0" instead.
        param.Add("num", _data.tileData.Level.ToString());
        switch (_data.tileData.TileType)
        {
            case TileType.Resource1:
                panel.title.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_farm_title", param, true);
                break;
            case TileType.Resource2:
                panel.title.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_sawmill_title",param, true);
                break;
            case TileType.Resource3:
                panel.title.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_mine_title",param, true);
                break;
            case TileType.Resource4:
                panel.title.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_house_title",param, true);
                break;
            case TileType.PitMine:
                var titleParam = new Dictionary<string, string>();
                titleParam.Add("0", _data.tileData.Level.ToString());
                panel.title.text = I2.Loc.ScriptLocalization.GetWithPara("event_fire_kingdom_dragon_nest_level_title", titleParam, true);
                break;
        }

		// Any state other than the player's own gathering march closes the dialog, including on a
		// per-second refresh after the march leaves the gathering state.
		if (_data.marchData == null || (_data.marchData.ownerUid != PlayerData.inst.uid) || _data.marchData.state != DB.MarchData.MarchState.gathering)
		{
			UIManager.inst.CloseDlg();
			return;
		}
		else
        {
            panel.NoMarchContainer.gameObject.SetActive(false);
            panel.MarchContainer.gameObject.SetActive(true);
            switch (_data.tileData.TileType)
            {
                case TileType.Resource1:
                    panel.marchTitle.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_farm_title", param, true);
                    break;
                case TileType.Resource2:
                    panel.marchTitle.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_sawmill_title", param, true);
                    break;
                case TileType.Resource3:
                    panel.marchTitle.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_mine_title", param, true);
                    break;
                case TileType.Resource4:
                    panel.marchTitle.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_house_title", param, true);
                    break;
                case TileType.PitMine:
                    var titleParam = new Dictionary<string, string>();
                    titleParam.Add("0", _data.tileData.Level.ToString());
                    panel.marchTitle.text = I2.Loc.ScriptLocalization.GetWithPara("event_fire_kingdom_dragon_nest_level_title", titleParam, true);
                    break;
            }
            panel.resourceIcon.spriteName = GetSpriteNameByTileType(_data.tileData.TileType);
            panel.resourceTotlaCount.text = _data.tileData.Value.ToString();
            // Troop load is converted into units of this resource by the per-resource load config,
            // then capped by what the tile holds; e.g. a load of 10000 with food_load 5 gives
            // 2000, which is capped to 1500 on a tile holding 1500.
            var load = _data.marchData.CalculateTroopLoad();
            switch (_data.tileData.TileType)
            {
                case TileType.Resource1:
                    load /= ConfigManager.inst.DB_GameConfig.GetData("food_load").ValueInt;
                    break;
                case TileType.Resource2:
                    load /= ConfigManager.inst.DB_GameConfig.GetData("wood_load").ValueInt;
                    break;
                case TileType.Resource3:
                    load /= ConfigManager.inst.DB_GameConfig.GetData("ore_load").ValueInt;
                    break;
                case TileType.Resource4:
                    load /= ConfigManager.inst.DB_GameConfig.GetData("silver_load").ValueInt;
                    break;
                case TileType.PitMine:
                    load /= ConfigManager.inst.DB_GameConfig.GetData("abyss_load").ValueInt;
                    break;
            }
            load = Math.Min(load, _data.tileData.Value);

            // Gathered amount is the elapsed fraction of the march duration times the capped load,
            // truncated by the long cast; e.g. 300 of 1200 time units elapsed on a load of 1500
            // gives 375.
            long gatherd = (long)((NetServerTime.inst.ServerTimestamp - _data.marchData.startTime) / (float)_data.marchData.timeDuration.duration * load);
            panel.gatherdCount.text = Utils.FormatThousands(gatherd.ToString());
            var gatherRateBase = GetBaseGatherRate();
            // The current rate starts as the load spread over the duration. When the battle log
            // has a gather_rate, that value replaces it. It never drops below the tile's base
            // rate.
            var gatherRate = (float)(_data.marchData.timeDuration.oneOverTimeDuration * load);
            if ((_data.marchData.battleLog != null) && (_data.marchData.battleLog.ContainsKey("gather_rate")))
            {
                DB.DatabaseTools.UpdateData(_data.marchData.battleLog["gather_rate"].ToString(), ref gatherRate);
            }
            if (gatherRate == 0f || gatherRate < gatherRateBase)
            {
                gatherRate = gatherRateBase;
            }
            // Base and bonus show per hour as rate times 3600, and the bonus is rounded by adding
            // 0.5 before the int cast; e.g. base 0.5 and rate 0.75 give 1800/h and + 900/h.
            panel.gatherSpeed.text = string.Format("{0}/h", Utils.FormatThousands((gatherRateBase * 3600).ToString()));
            panel.gatherSpeedBounes.text = string.Format("+ {0}/h", Utils.FormatThousands(((int)((gatherRate - gatherRateBase) * 3600 + 0.5f)).ToString()));
            panel.troopCount.text = _data.marchData.troopsInfo.totalCount.ToString();
            // Remaining time counts down from the march end time against server time.
            panel.getherTime.text = Utils.FormatTime(_data.marchData.endTime - NetServerTime.inst.ServerTimestamp, false, false, true);
            // The detail popup is opened again on every refresh with the current march id.
            panel.marchDetail.Open(new MarchDetailPopUp.Parameter()
            {
                marchId = _data.marchData.marchId
            });
            // For pit mines the bonus label and the boost button are hidden; every other resource
            // tile shows them.
            if (_data.tileData.TileType == TileType.PitMine)
            {
                panel.gatherSpeedBounes.gameObject.SetActive(false);
                panel.buttonAddBounes.SetActive(false);
            }
            else
            {
                panel.gatherSpeedBounes.gameObject.SetActive(true);
                panel.buttonAddBounes.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Tick handler for the Oscillator; the server time argument is ignored because FreshPanel
    /// reads the clock itself.
    /// </summary>
    public void OnSecond(int serverTime)
    {
        FreshPanel();
    }

    /// <summary>
    /// Resource tiles map type and level to a tile statistics key; e.g. a level 3 Resource2 tile
    /// reads lumber_camp_kingdom_3. Pit mines read pickingRate from the abyss mine config by
    /// resource id. Missing config yields 0, which FreshPanel then uses as the floor for the
    /// current rate.
    /// </summary>
    private float GetBaseGatherRate()
    {
        string key = null;
        switch (_data.tileData.TileType)
        {
            case TileType.Resource1:
                key = "farm_kingdom_" + _data.tileData.Level;
                break;
            case TileType.Resource2:
                key = "lumber_camp_kingdom_" + _data.tileData.Level;
                break;
            case TileType.Resource3:
                key = "mine_kingdom_" + _data.tileData.Level;
                break;
            case TileType.Resource4:
                key = "estate_kingdom_" + _data.tileData.Level;
                break;
            case TileType.PitMine:
                var abyssTemple = ConfigManager.inst.DB_AbyssMine.GetData(_data.tileData.ResourceId);
                if (abyssTemple != null)
                {
                    return abyssTemple.pickingRate;
                }
                else
                {
                    D.error(string.Format("can not find template for abyss: {0}", _data.tileData.ResourceId));
                    return 0;
                }
            // Any other tile type falls back to the level 1 farm statistics.
            default:
                key = "farm_kingdom_1";
                break;

        }
        var tile = ConfigManager.inst.DB_Tile_Statistics.GetData(key);
        if (tile != null)
        {
            return tile.Gathering_Rate;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Icon for the resource tile; unknown types fall back to the food icon.
    /// </summary>
    private string GetSpriteNameByTileType(TileType type)
    {
        switch (type)
        {
            case TileType.Resource1:
                return "food_icon";
            case TileType.Resource2:
                return "wood_icon";
            case TileType.Resource3:
                return "ore_icon";
            case TileType.Resource4:
                return "sliver_icon";
            case TileType.PitMine:
                return "dragon_fossil_icon";
        }
        return "food_icon";
    }

    /// <summary>
    /// Opens the boost item list filtered to the general gather-speed category.
    /// </summary>
    public void OnBoostButtonClick()
    {
        var param = new BoostsItemsDlg.BoostListDialogParameter();
        param.Type = BoostCategory.general;
        param.SubType = BoostType.gatherspeed;
        UIManager.inst.OpenDlg("Boost/Boosts_Items", param);
    }

    public void OnBackButtonClick()
    {
        UIManager.inst.BackToPreDlg();
    }

    public void OnCloseButtonClick()
    {
        UIManager.inst.CloseDlg();
    }

#region data
    /// <summary>
    /// Working state of the dialog, written by OnOpen and FreshPanel.
    /// </summary>
    protected class Data
    {
        public Coordinate location;
        public TileData tileData;
        public DB.MarchData marchData;
    }

    /// <summary>
    /// Open parameter naming the map coordinate of the tile to show.
    /// </summary>
    public class Parameter :  Dialog.DialogParameter
    {
        public Coordinate location;
    }

    /// <summary>
    /// Serialized references to the dialog's widgets, set in the inspector or by Reset.
    /// </summary>
    [Serializable]
    protected class Panel
    {
        public UILabel title;
        public Transform MarchContainer;
        public UILabel marchTitle;
        public UISprite resourceIcon;
        public UILabel resourceTotlaCount;
        public UILabel gatherdCount;
        public UILabel gatherSpeed;
        public UILabel gatherSpeedBounes;
        public UILabel troopCount;
        public UILabel getherTime;
        public MarchDetailPopUp marchDetail;
        public Transform NoMarchContainer;
        public UITexture TT_noMarchTexture1;
        public UITexture TT_noMarchTexture2;
        public UILabel noMarchSubTitle1;
        public UILabel noMarchSubTitle2;
        public UILabel noMarchDes1;
        public UILabel noMarchDes2;
        public GameObject buttonAddBounes;
    }
#endregion

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset. It binds each panel
    /// field to a fixed child path. transform.Find returns null for a renamed or moved child, and
    /// the .gameObject access then throws.
    /// </summary>
    public void Reset()
	{
		GameObject root = null;
		root = transform.Find("Container/Background/Title_Label").gameObject;
		panel.title = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer").gameObject;
		panel.MarchContainer = root.transform;
		root = transform.Find("Container/MarchContainer/Content/Dialog_Screen_Small_L/Dialog_Small_L/Title_Label").gameObject;
		panel.marchTitle = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/ResAmount/ResIcon").gameObject;
		panel.resourceIcon = root.GetComponent<UISprite>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/ResAmount/ResValue").gameObject;
		panel.resourceTotlaCount = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/Gathered/Value").gameObject;
		panel.gatherdCount = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/GatherSpeed/Value1").gameObject;
		panel.gatherSpeed = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/GatherSpeed/Value2").gameObject;
		panel.gatherSpeedBounes = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/TroopAmount/TroopValue").gameObject;
		panel.troopCount = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/GatherRemainingTime/Value").gameObject;
		panel.getherTime = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/MarchDetailPopUp").gameObject;
		panel.marchDetail = root.GetComponent<MarchDetailPopUp>();
		root = transform.Find("Container/NoMarchContainer").gameObject;
		panel.NoMarchContainer = root.transform;
		root = transform.Find("Container/NoMarchContainer/Occupy Farm/TitleName").gameObject;
		panel.noMarchSubTitle1 = root.GetComponent<UILabel>();
		root = transform.Find("Container/NoMarchContainer/Occupy Farm/text").gameObject;
		panel.noMarchDes1 = root.GetComponent<UILabel>();
		root = transform.Find("Container/NoMarchContainer/Grab Farm/TitleName").gameObject;
		panel.noMarchSubTitle2 = root.GetComponent<UILabel>();
		root = transform.Find("Container/NoMarchContainer/Grab Farm/text").gameObject;
		panel.noMarchDes2 = root.GetComponent<UILabel>();
		root = transform.Find("Container/MarchContainer/Content/TopInfo/GatherSpeed/Btn_Add_Green").gameObject;
		panel.buttonAddBounes = root;
	}
}
