/*
 * Shows details of an alliance 1v1 monster tile and lets the player attack it, find a nearby
 * monster or open the shop. OnOpen looks up the tile at the parameter's coordinate, spawns a 3D
 * preview whose camera height depends on the monster tier, fills the UI and subscribes OnSecond to
 * the once-a-second event. OnClose unsubscribes and destroys the preview. UpdateUI picks one of
 * three panels by the monster's type. For the middle panel it reads damage figures and the
 * creation time from the parameter's table, and OnSecond then uses that time for its countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DB;
using UI;

public class Alliance1v1MonsterDetailDialog : UI.Dialog
{
    public UILabel title;
    public UILabel desc;
    public UILabel labelX;
    public UILabel labelY;
    public UILabel power;
    public UITexture monsterIcon;
    public RewardNormalItem[] rewardItems;
    public UILabel spirit;
    public UIButton attackBt;
    public UILabel normalTip;
    public PVEMonsterPreview previewPrefab;
    /// <summary>
    /// Coordinate passed in the parameter; the march dialog opened by AttackHandler targets it.
    /// </summary>
    private Coordinate _targetLocation;

    private TileData _tileData;
    private GameObject monster;
    private PVEMonsterPreview preview;
    private bool _open;

    public GameObject lowGO;
    public GameObject midGO;
    public GameObject highGO;
	public UIProgressBar lowMonsterHPBar;
    public UILabel lowMonsterHpLabel;
    public UILabel lowMonsterDesc;
	public UILabel monsterLeftBlood;
    public UIProgressBar midMonsterHPBar;
    public UILabel midMonsterHpLabel;
    public UILabel monsterLeftTime;
    public UILabel myHurt;
    public UILabel weHurt;
    public UILabel enemyHurt;
    public UILabel monsterTip;
    public Icon monsterBenefit;
	public UILabel myAttackNum;
    public UILabel weAttackNum;
    public UILabel myCoin;
    public UILabel monsterDesc;
    public Icon monsterRewards;


    private Alliance1v1MonsterDetailDialog.Parameter param;

    /// <summary>
    /// Creation time of the monster, read from the parameter table only in UpdateUI's type 3 and 4
    /// branch; it stays 0 for other types.
    /// </summary>
    long ctime;
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        param = orgParam as Alliance1v1MonsterDetailDialog.Parameter;
        // With no parameter the tile stays null, so the preview gets a null tile and UpdateUI
        // returns without filling anything.
        if (orgParam != null)
        {
            _targetLocation = param.coordinate;
            _tileData = Alliance1v1MapData.MapData.GetReferenceAt(_targetLocation);
        }

        // The preview is a fresh instance for each opening; Clear destroys it when the dialog
        // closes.
        monster = GameObject.Instantiate(previewPrefab.gameObject);
        NGUITools.SetActive(monster, true);
        preview = monster.GetComponent<PVEMonsterPreview>();
        NGUITools.SetLayer(monster, LayerMask.NameToLayer("UI3D"));
        preview.InitializeCharacter(_tileData);

        var monsterInfo = _tileData != null ? ConfigManager.inst.DB_Alliance1v1Monster.Get(_tileData.ResourceId) : null;
        if (monsterInfo != null && preview.cam!=null)
        {
            var t = preview.cam.transform.localPosition;
            // Preview camera height by tier: 60 for high, 150 for medium and 100 for anything
            // else.
            if (Alliance1v1MapManager.Instance.IsHighMonster(monsterInfo.internalId))
            {
                t.y = 60;
            }else if (Alliance1v1MapManager.Instance.IsMediumMonster(monsterInfo.internalId))
            {
                t.y = 150;
            }
            else
            {
                t.y = 100;
            }
            preview.cam.transform.localPosition = t;
        }

        UpdateUI();
        AddEventHandler();
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void OnSecond(int serverTime)
    {
        // Closes once the tile has an owner and its value has dropped to zero or below; the
        // countdown label below is still updated in the same tick.
        if (_tileData != null && _tileData.OwnerID > 0 && _tileData.Value <= 0)
        {
            OnCloseHandler();
        }
        long maxDisplayTime = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_mid_monster_exist_time", 0);

        // Example: ctime 1000, a lifetime of 600 and server time 1300 give 300 seconds shown.
        long remainTime = ctime + maxDisplayTime - NetServerTime.inst.ServerTimestamp;
        monsterLeftTime.text = I2.Loc.ScriptLocalization.GetWithMultyContents("event_alliance_fight_monster_escape_time", true,Utils.FormatTime(remainTime, false, false, true));
    }

    public void OnCloseHandler()
    {
        UIManager.inst.CloseDlg();
    }

    public void OnFindMonsterHandler()
    {
        // Sends a request with no body; on a failed response nothing happens and the dialog stays
        // open.
        var port = MessageHub.inst.GetPortByAction("map:findNearbyMaxLevelMonsterUserCanFight");
        Hashtable tb = null;
        port.SendRequest(tb, (bool ret, object data) =>
        {
            if (ret)
            {
                OnCloseHandler();
                var message = data as Hashtable;
                // A successful response that is not a table counts as no monster found, and the
                // toast shows the player's monster level plus one.
                if (message != null)
                {
                    Coordinate loc;
                    loc = new Coordinate();
                    // Builds the jump target from the world_id, map_x and map_y fields of the
                    // response.
                    DatabaseTools.UpdateData(message, "world_id", ref loc.K);
                    DatabaseTools.UpdateData(message, "map_x", ref loc.X);
                    DatabaseTools.UpdateData(message, "map_y", ref loc.Y);
                    PVPSystem.Instance.Map.GotoLocation(loc, true);
                }
                else
                {
                    UIManager.inst.toast.Show(string.Format(Utils.XLAT("toast_no_monster_nearby"), (PlayerData.inst.userData.monster_level+1).ToString()));
                }
            }
        }, true);
    }

    private void Clear()
    {
        GameObject.Destroy(monster);
        preview = null;
    }

    private void RemoveEventHandler()
    {
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void UpdateUI()
    {
        if (_tileData == null)
            return;

        var monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(_tileData.ResourceId);
        if (monsterInfo != null)
        {
            // Types 1 and 2 use the low panel, 3 and 4 the middle panel, and every other type the
            // high panel.
            if(monsterInfo.type == 1 || monsterInfo.type == 2){
                lowGO.SetActive(true);
                // Fraction of the unit value left, used for both the bar and the label.
                float num = (float)_tileData.Value / monsterInfo.unitValue1;
                if (_tileData.Value == monsterInfo.unitValue1)
                {
                    lowMonsterHpLabel.text = "100%";
                }
                else
                {
                    // Cuts the percentage to two decimals without rounding: value 1 of 3 gives
                    // 0.3333, times 10000 is 3333.33, truncated to 3333, and divided by 100 it
                    // shows 33.33%.
                    lowMonsterHpLabel.text = ((double)System.Math.Truncate(num * 10000) / 100).ToString() + "%";
                }
                lowMonsterHPBar.value = num;
                lowMonsterDesc.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_kill_point", true, monsterInfo.monster_score.ToString(), monsterInfo.monster_score.ToString());
            }
            else if (monsterInfo.type == 3 || monsterInfo.type == 4)
            {
                midGO.SetActive(true);
                float num = (float)_tileData.Value / monsterInfo.unitValue1;
                // Unlike the low panel, this percentage is not truncated, so a half-full value
                // shows 50%.
                midMonsterHpLabel.text = (num * 100).ToString() + "%";
                midMonsterHPBar.value = num;
                monsterLeftBlood.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_remain_hp", true, monsterInfo.LocName);
                // param.ht must hold damage, alliance_damage and opp_alliance_damage here, because
                // calling ToString on a missing Hashtable entry throws.
                myHurt.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_aliance_fight_personal_total_damage", true, param.ht["damage"].ToString());
                weHurt.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_alliance_total_damage", true, param.ht["alliance_damage"].ToString());
                enemyHurt.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_opponent_total_damage", true, param.ht["opp_alliance_damage"].ToString());
                // Stores the creation time for OnSecond, which keeps recomputing the countdown
                // first set here.
                DatabaseTools.UpdateData(param.ht, "ctime", ref ctime);
                long maxDisplayTime = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_mid_monster_exist_time", 0);

                long remainTime = ctime + maxDisplayTime - NetServerTime.inst.ServerTimestamp;
                monsterTip.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_escape_description", true, monsterInfo.LocName);
                monsterLeftTime.text = I2.Loc.ScriptLocalization.GetWithMultyContents("event_alliance_fight_monster_escape_time", true, Utils.FormatTime(remainTime, false, false, true));
                var buffInfo = ConfigManager.inst.DB_Buff.Get(monsterInfo.monster_reward_buff);
                if (buffInfo != null)
                {
                    var info = ConfigManager.inst.DB_Properties[buffInfo.benefitId1];
                    if (info != null)
                    {
                        // The benefit icon gets four strings: the buff name, its display value,
                        // its description with that value filled in, and the formatted buff
                        // duration.
                        monsterBenefit.SetData(info.ImagePath, new string[4] { buffInfo.LocName, info.ConvertToDisplayStringValue(buffInfo.benefitValue1), Utils.XLAT(buffInfo.des, new object[] { "0", info.ConvertToDisplayStringValue(buffInfo.benefitValue1) }), Utils.FormatTime(monsterInfo.buff_time, false, false, true) });
                    }
                }
            }
            else
            {
                highGO.SetActive(true);
                // hit_times and alliance_hit_times are parsed as long before display, so they must
                // be whole numbers.
                myAttackNum.text =I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_personal_attack", true, long.Parse(param.ht["hit_times"].ToString()).ToString());
                weAttackNum.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_alliance_attack", true, long.Parse(param.ht["alliance_hit_times"].ToString()).ToString());
                // Appends the current alliance's coin count to the localized label; this needs the
                // player's alliance record in DB_Alliance.
                myCoin.text = I2.Loc.ScriptLocalization.Get("monster_alliance_fight_alliance_own", true) + DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId).avaCoin.ToString();
                monsterDesc.text = I2.Loc.ScriptLocalization.GetWithMultyContents("monster_alliance_fight_attack_description", true, monsterInfo.duel_coin.ToString(), Utils.XLAT("marketplace_alliance_fight_coin"));
                monsterRewards.SetData("Texture/ItemIcons/marketplace_alliance_fight_coin", new string[1] { I2.Loc.ScriptLocalization.Get("marketplace_alliance_fight_coin", true) });

            }
            int re = 0;

            _open = PlayerData.inst.userData.monster_level >= re - 1;

            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", monsterInfo.name);

            desc.text = Utils.XLAT(monsterInfo.LocDescription);
            if (title != null)
            {
                title.text = monsterInfo.LocName;
            }
        }
    }

    public void AttackHandler()
    {
        // The checks run in order, and the first one that fails shows its toast and stops. The
        // order is preparation phase, free march slots, target still present as a monster tile,
        // one march per monster tier, and range for medium monsters.
        if (Alliance1v1MapManager.Instance.CheckInPreparationPhase())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_match_in_prep_no_match"));
            return;
        }
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        var map = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);
        var tile = map.GetReferenceAt(param.coordinate);
        // A missing or changed tile also closes this dialog.
        if (tile == null || tile.TileType != TileType.AVAMonster)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_spell_single_lost_target"));
            UIManager.inst.CloseDlg();
            return;
        }
        if (Alliance1v1MapManager.Instance.IsLowMonster(tile.ResourceId) && Alliance1v1MapManager.Instance.HasMarchToLowMonster())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_junior_monster_one_troops"));
            return;
        }
        if (Alliance1v1MapManager.Instance.IsMediumMonster(tile.ResourceId) && Alliance1v1MapManager.Instance.HasMarchToMediumMonster())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_mid_monster_one_troops"));
            return;
        }
        if (Alliance1v1MapManager.Instance.IsHighMonster(tile.ResourceId) && Alliance1v1MapManager.Instance.HasMarchToHighMonster())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_senior_monster_one_troops"));
            return;
        }

        // A medium monster can only be attacked when the player's city lies within the
        // attack-radius diamond around the current medium monster.
        if(Alliance1v1MapManager.Instance.IsMediumMonster(tile.ResourceId) && !map.CheckInDiamond(PlayerData.inst.CityData.Location, Alliance1v1MapManager.MONSTER_ATTACK_RADIUS, Alliance1v1MapManager.Instance.CurrentMediumMonsterCoord))
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_can_only_attack_in_effective_area"));
            return;
        }
        // Uses _targetLocation, set in OnOpen from the same coordinate the checks above read from
        // param.
        UIManager.inst.OpenDlg("MarchAllocDlg",
            new MarchAllocDlg.Parameter()
            {
                location = _targetLocation,
                marchType = MarchAllocDlg.MarchType.monsterAttack,
            }, true, true, true);
    }

    public void OpenShopHandler()
    {
        UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ShopDialog", null, true, true, true);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Stops the per-second updates and destroys the preview instance created in OnOpen.
        RemoveEventHandler();
        Clear();
    }

    public class Parameter : Dialog.DialogParameter
    {
        public Coordinate coordinate;
        /// <summary>
        /// Server fields read by UpdateUI: damage figures and ctime for types 3 and 4, and hit
        /// counts for types outside 1 to 4.
        /// </summary>
        public Hashtable ht;
    }

}
