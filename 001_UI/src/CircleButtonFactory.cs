/*
 * Builds the ring of action buttons shown when a map tile is tapped. Each public Create* method
 * receives the tile, usually its coordinate, a KingdomCirclePara whose tList collects buttons in
 * display order, and a dictionary of prebuilt CityCircleBtnPara keyed by action name. The choice
 * depends on ownership, alliance, game mode, world and activity state read from singletons such as
 * PlayerData.inst. A method appends shared buttons from pair, appends new buttons whose lambdas
 * open dialogs or send requests, or shows a toast or dialog and adds nothing. Reading a key
 * missing from pair throws KeyNotFoundException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;
using I2.Loc;
using UI;

/// <summary>
/// The class has no fields. Each method reads live player and map data while it builds the ring.
/// The click lambdas read their captured locals and the singletons again at click time, so a menu
/// left open can act on newer data than the data that chose its buttons. Fortress and temple menus
/// share AddAcBuildingInfoButtonPara, and CreateAVAMonsterLock falls back to CreateTerrain.
/// </summary>
public static class CircleButtonFactory
{
    /// <summary>
    /// Uses neither para nor pair. The tap opens FestivalVisitDlg for location at once, so this
    /// tile type never gets a ring of buttons.
    /// </summary>
    public static void CreateEventVisitNPC(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        UIManager.inst.OpenDlg("FestivalVisitDlg",
                           new FestivalVisitDlg.Parameter()
                           {
                               coordinate = location
                           }, true, true, true);
    }

    /// <summary>
    /// Builds the menu for an empty land tile. The checks run in order: the cross-world block for
    /// pit and alliance 1v1 worlds, the alliance 1v1 area bans, and then a split on whether
    /// location.K equals the player's userData.world_id. Inside that branch the options depend on
    /// whether the city's K also matches. The foreign-world branch is repeated line for line in
    /// CreateWonderTree, so a change to one usually belongs in both.
    /// </summary>
    public static void CreateTerrain(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // The sound plays before any early return, so a tap that ends with no buttons is still
        // heard.
        AudioManager.Instance.StopAndPlaySound("sfx_kingdom_map_click_space");
        // When the player's city is in a pit or alliance 1v1 world, terrain in any other K gets no
        // buttons at all. The world type is judged from the city's K, not from the tapped
        // location.
        if ((MapUtils.IsPitWorld(PlayerData.inst.playerCityData.cityLocation.K) || MapUtils.IsAlliance1v1World(PlayerData.inst.playerCityData.cityLocation.K)) && PlayerData.inst.playerCityData.cityLocation.K != location.K)
        {
            return;
        }
        
        // During an alliance 1v1 match the safe-area test runs before the locked-area test, so a
        // tile in both gets the safe-area toast. Either toast ends the method with nothing added.
        if (PlayerData.inst.IsInAlliance1v1)
        {
            if (Alliance1v1MapManager.Instance.CheckInOthersSafeArea(location.X, location.Y))
            {
                // Utils.XLAT receives the key as written, and the toast shows its result.
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_safe_area_transfer_forbid"));
                return;
            }
            else if (Alliance1v1MapManager.Instance.CheckInMediumLockedArea(location.X, location.Y))
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_mid_monster_area_forbid"));
                return;
            }
        }

        // This branch is for a location whose K equals the player's world_id. That world can
        // differ from the K where the city now sits, as the teleport choice below shows.
        if (location.K == PlayerData.inst.userData.world_id)
        {
            // alliance fort build shortcut
            DB.AllianceData alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
            // The fort shortcut needs the alliance record in DB_Alliance. With no record, or with
            // no alliance, the step is skipped and the rest of the menu is still built.
            if (alliance != null)
            {
                // The place-fort button appears only when the player is the alliance creator or
                // Utils.IsR4Member() returns true.
                if (alliance.creatorId == PlayerData.inst.uid || Utils.IsR4Member())
                {
                    CityCircleBtnPara btnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_alliance_fort", "id_place", new EventDelegate(() =>
                    {
                        // On click the alliance detail is requested first. AllianceCityDlg opens
                        // only when that request reports success, so a failed request does nothing
                        // visible here. The dialog targets tile.Location, captured when the menu
                        // was built.
                        Hashtable postData = new Hashtable();
                        postData["alliance_id"] = PlayerData.inst.allianceId;
                        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(postData, (bool ret, object data) =>
                        {
                            if (ret)
                            {
                                AllianceCityDlg.Parameter parameter = new AllianceCityDlg.Parameter();
                                parameter.targetLocation = tile.Location;
                                UIManager.inst.OpenDlg("Alliance/AllianceCityDlg", parameter, true, true, true);
                            }
                        }, true);
                    }));
                    // The fort button goes into tList before any teleport entry, so it comes first
                    // in the ring when shown.
                    para.tList.Add(btnPara);
                }
            }

            // move town
            if (location.K == PlayerData.inst.playerCityData.cityLocation.K)
            {
                // The city already sits in this world, so a plain teleport is offered. The else
                // case, with the city elsewhere, offers crossbackteleport instead.
                para.tList.Add(pair["teleport"]);
            }
            else
            {
                para.tList.Add(pair["crossbackteleport"]);
            }

            // invite 
            if (PVPMap.CanYouInviteTeleport())
            {
                // inviteTeleport depends only on PVPMap.CanYouInviteTeleport(), not on where the
                // city is.
                para.tList.Add(pair["inviteTeleport"]);
            }

            // occupy land
            if (location.K == PlayerData.inst.playerCityData.cityLocation.K)
                para.tList.Add(pair["occupyTile"]);

        }
        else
        {
            // The tapped location is in another world. If the city already sits in that world,
            // only teleport is offered (else branch). Otherwise crossteleport may come first,
            // followed by exactly one of the relocation or beginner entries.
            if (location.K != PlayerData.inst.playerCityData.cityLocation.K)
            {
                // ActivityManager decides from location.K alone whether crossteleport is added.
                // The entries below are added whatever it returns.
                if (ActivityManager.Instance.CanInvade(location.K))
                {
                    para.tList.Add(pair["crossteleport"]);
                }

                // While a server relocation runs, the choice depends only on holding
                // item_kingdom_relocate. A count of 1 or more gives relocationTeleport, and 0
                // gives noRelocationTeleport. The item config is looked up by key each time the
                // menu opens.
                if (ServerRelocationManager.Instance.IsRelocating)
                {
                    ItemStaticInfo relocationItem = ConfigManager.inst.DB_Items.GetItem("item_kingdom_relocate");
                    long quantity = ItemBag.Instance.GetItemCount(relocationItem.internalId);
                    if (quantity > 0)
                    {
                        para.tList.Add(pair["relocationTeleport"]);
                    }
                    else
                    {
                        para.tList.Add(pair["noRelocationTeleport"]);
                    }
                }
                else
                {
                    // Outside relocation, a false CanBeginnerTeleport gives teleportOtherKingdom.
                    // When it is true, HasBeginnnerTeleport picks joinKingdom or
                    // noBeginnerTeleport.
                    if (!PVPMap.CanBeginnerTeleport)
                    {
                        para.tList.Add(pair["teleportOtherKingdom"]);
                    }
                    else
                    {
                        if (!PVPMap.HasBeginnnerTeleport)
                        {
                            para.tList.Add(pair["noBeginnerTeleport"]);
                        }
                        else
                        {
                            para.tList.Add(pair["joinKingdom"]);
                        }
                    }
                }
            }
            else
            {
                // The city already sits in this other world, so a plain teleport is offered there
                // too.
                para.tList.Add(pair["teleport"]);
            }
        }
    }

    /// <summary>
    /// teleport2Mountain is added in every case, and occupyMountain is left out during an alliance
    /// 1v1 match. Unlike water and terrain, no world check comes before these buttons.
    /// </summary>
    public static void CreateMountain(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_kingdom_map_click_rock");
        para.tList.Add(pair["teleport2Mountain"]);
        if (!PlayerData.inst.IsInAlliance1v1)
        {
            para.tList.Add(pair["occupyMountain"]);
        }
    }

    /// <summary>
    /// Builds the water menu with the same pair as mountains: teleport always, occupy except during
    /// an alliance 1v1 match.
    /// </summary>
    public static void CreateWater(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // The world test uses the tapped tile's own K, not the city's. It returns before the sound
        // plays, so water in a pit or alliance 1v1 world is silent and gets no buttons.
        if (MapUtils.IsPitWorld(tile.Location.K) || MapUtils.IsAlliance1v1World(tile.Location.K))
        {
            return;
        }
        
        AudioManager.Instance.StopAndPlaySound("sfx_kingdom_map_click_water");
        para.tList.Add(pair["teleport2Water"]);
        if (!PlayerData.inst.IsInAlliance1v1)
        {
            para.tList.Add(pair["occupyWater"]);
        }
    }

    /// <summary>
    /// Wonder tree tiles follow CreateTerrain's layout without the fort shortcut and without a
    /// sound. occupyWonder comes right after teleport when the city is in the tile's world.
    /// </summary>
    public static void CreateWonderTree(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // The world test uses PlayerData.inst.CityData.Location.K. It returns for every wonder
        // tree tile, whereas CreateTerrain blocks only tiles in other worlds.
        if (MapUtils.IsPitWorld(PlayerData.inst.CityData.Location.K) || MapUtils.IsAlliance1v1World(PlayerData.inst.CityData.Location.K))
        {
            return;
        }
        
        if (location.K == PlayerData.inst.userData.world_id)
        {
            // The city is in the tile's world, so teleport and occupy are offered. If only the
            // world_id matches, crossbackteleport is offered instead.
            if (location.K == PlayerData.inst.playerCityData.cityLocation.K)
            {
                para.tList.Add(pair["teleport"]);
                para.tList.Add(pair["occupyWonder"]);
            }
            else
            {
                para.tList.Add(pair["crossbackteleport"]);
            }
            // inviteTeleport follows the teleport entries, so it sits after occupyWonder when both
            // appear.
            if (PVPMap.CanYouInviteTeleport()){
                para.tList.Add(pair["inviteTeleport"]);
            }

        }
        else
        {
            // Same foreign-world sequence as the else branch of CreateTerrain: crossteleport when
            // CanInvade allows, then the relocation or beginner entry, or a teleport when the city
            // already sits in that world.
            if (location.K != PlayerData.inst.playerCityData.cityLocation.K)
            {
                if (ActivityManager.Instance.CanInvade(location.K))
                {
                    para.tList.Add(pair["crossteleport"]);
                }

                if (ServerRelocationManager.Instance.IsRelocating)
                {
                    ItemStaticInfo relocationItem = ConfigManager.inst.DB_Items.GetItem("item_kingdom_relocate");
                    long quantity = ItemBag.Instance.GetItemCount(relocationItem.internalId);
                    if (quantity > 0)
                    {
                        para.tList.Add(pair["relocationTeleport"]);
                    }
                    else
                    {
                        para.tList.Add(pair["noRelocationTeleport"]);
                    }
                }
                else
                {
                    if (!PVPMap.CanBeginnerTeleport)
                    {
                        para.tList.Add(pair["teleportOtherKingdom"]);
                    }
                    else
                    {
                        if (!PVPMap.HasBeginnnerTeleport)
                        {
                            para.tList.Add(pair["noBeginnerTeleport"]);
                        }
                        else
                        {
                            para.tList.Add(pair["joinKingdom"]);
                        }
                    }
                }
            }
            else
            {
                para.tList.Add(pair["teleport"]);
            }
        }
    }

    /// <summary>
    /// Builds a city tile's menu in stages. First come the own-city buttons, or a profile button
    /// followed by ally or combat actions chosen by world and alliance. The local king extras are
    /// appended last for a city that passes PVPMap.IsLocalKing. The early returns for missing
    /// UserData and for the 1v1 preparation phase skip the king extras as well.
    /// </summary>
    public static void CreateCity(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_kingdom_map_click_city");
        // Without UserData the method stops right after the sound, because the later tests read
        // tile.UserData.world_id, IsForeigner and AcGroupId.
        if (tile.UserData == null)
            return;

        // The player's own city gets profile, boost and enter-city from pair, in that order, and
        // none of the ally or combat branches.
        if (tile.OwnerID == PlayerData.inst.uid)
        {
            para.tList.Add(pair["ownerProfile"]);
            para.tList.Add(pair["ownerBoost"]);
            para.tList.Add(pair["enter_city"]);
        }
        else
        {
            // In the alliance 1v1 preparation phase, a city of another alliance gets only a toast.
            // Cities of the player's own alliance pass through.
            if (PlayerData.inst.IsInAlliance1v1 && tile.AllianceID != PlayerData.inst.allianceId && Alliance1v1MapManager.Instance.CheckInPreparationPhase())
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_match_in_prep_no_match"));
                return;
            }
            
            // The profile lambda reads tile.OwnerID when clicked, opening the detail dialog for
            // whoever holds the tile at that time.
            CityCircleBtnPara btnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_profile", "kingdom_city_player_profile", new EventDelegate(() =>
            {
                UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlgDetail",
                           new PlayerProfileDlgDetail.Parameter()
                           {
                               uid = tile.OwnerID,
                           }, true, true, true);
            }));
            // The profile button comes first for every city the player does not own, ahead of any
            // ally or combat entry.
            para.tList.Add(btnPara);
            
            // Empty branch: no ally or combat buttons. It is taken when the tile's K differs from
            // the city's K, or when all of these hold: the owner's world_id differs from the
            // city's K outside the InHeitudi area, the city is in neither a pit nor an alliance
            // 1v1 world, and a wonder war is in progress. Only the profile button and any king
            // extras remain.
            if (tile.Location.K != PlayerData.inst.playerCityData.cityLocation.K ||
                ((tile.UserData.world_id != PlayerData.inst.playerCityData.cityLocation.K && !PVPMap.InHeitudi(tile.Location)) &&
                !MapUtils.IsPitWorld(PlayerData.inst.playerCityData.cityLocation.K) &&
                !MapUtils.IsAlliance1v1World(PlayerData.inst.playerCityData.cityLocation.K) && ActivityManager.Instance.isWonderWarInProgress))
            {
                // no combat actions here
            }
            //attack city / occupy city / be reinforce / check reinforcement list
            else if (tile.AllianceID > 0 && tile.AllianceID == PlayerData.inst.allianceId)
            {
                //Reinforcement
                CityData knight = DBManager.inst.DB_City.Get(tile.OwnerID);
                // This branch is for a city in the player's own alliance; the AllianceID > 0 test
                // above keeps two players without an alliance from matching on 0. If the player is
                // not in a 1v1 match but that member's city lies in an alliance 1v1 world,
                // allyReinforce is offered. The member's city is found in DB_City by owner id.
                if (!PlayerData.inst.IsInAlliance1v1 && MapUtils.IsAlliance1v1World(knight.cityLocation.K))
                {
                    para.tList.Add(pair["allyReinforce"]);
                }
                // When both players are in the same kingdom, the choice depends on whether the
                // player already reinforces this member. If not, allyReinforce is offered; if so,
                // a reinforcement details button is offered instead.
                if (AllianceWarPayload.Instance.IsPlayerInSameKingdom(tile.OwnerID, PlayerData.inst.uid))
                {
                    if (!Utils.IsPlayerReinforcedBySelf(tile.OwnerID))
                    {
                        para.tList.Add(pair["allyReinforce"]);
                    }
                    else
                    {
                        CityCircleBtnPara btnPara3 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_details", "id_reinforcement_details", new EventDelegate(() =>
                        {
                            // The details button sends both uids to PVP:getReinforceList and opens
                            // KingdomWarMarchPopup only on success. Both counts start at 0, and
                            // long.TryParse writes 0 on failure. Missing keys, a capacity_info
                            // that is not a table, or unparseable text therefore show 0. For
                            // example, troops_amount "1200" with capacity "5000" gives 1200 and
                            // 5000.
                            Hashtable postData = new Hashtable();
                            postData.Add("uid", PlayerData.inst.uid);
                            postData.Add("opp_uid", tile.OwnerID);
                            MessageHub.inst.GetPortByAction("PVP:getReinforceList").SendRequest(postData, (bool ret, object orgData) =>
                            {
                                if (ret)
                                {
                                    Hashtable data = orgData as Hashtable;
                                    long troopCount = 0, troopCapacity = 0;
                                    if (data.ContainsKey("capacity_info"))
                                    {
                                        // data is reassigned to the nested table, so the later key
                                        // lookups read capacity_info's entries rather than the
                                        // top-level reply.
                                        data = data["capacity_info"] as Hashtable;
                                        if (data != null)
                                        {
                                            if (data.ContainsKey("troops_amount"))
                                            {
                                                long.TryParse(data["troops_amount"].ToString(), out troopCount);
                                            }
                                            if (data.ContainsKey("capacity"))
                                            {
                                                long.TryParse(data["capacity"].ToString(), out troopCapacity);
                                            }
                                        }
                                    }

                                    // The popup gets the tile captured at menu time along with the
                                    // two parsed numbers.
                                    UI.UIManager.inst.OpenPopup("Wonder/KingdomWarMarchPopup", new KingdomWarMarchPopup.Parameter()
                                    {
                                        titleKey = "id_uppercase_reinforcement_details",
                                        tileData = tile,
                                        troopCapacity = troopCapacity,
                                        troopCount = troopCount,
                                    });
                                }
                            }, true);
                        }));
                        para.tList.Add(btnPara3);
                    }
                }

                // allyTradeKingdom comes last among the ally entries and is hidden during an
                // alliance 1v1 match.
                if (!PlayerData.inst.IsInAlliance1v1)
                {
                    para.tList.Add(pair["allyTradeKingdom"]);
                }
            }
            else
            {
                // Combat buttons appear when any one of these holds: the tile's K is the player's
                // world_id; the tile is in the InHeitudi area while IsPlayerCurrentJoined(0) is
                // false; the game mode is pit or alliance 1v1; or CanAttackTargetTile allows the
                // tile. The order is scout, rally, attack.
                if (tile.Location.K == PlayerData.inst.userData.world_id || (PVPMap.InHeitudi(tile.Location) &&
                    !AllianceWarPayload.Instance.IsPlayerCurrentJoined(0)) || GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PitMode || GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode || AllianceWarPayload.Instance.CanAttackTargetTile(tile))
                {
                    para.tList.Add(pair["enemyScout"]);

                    // castleLevel stays 0 when the city record is not in DB_City, which counts as
                    // the lowest level in the rally test below.
                    long castleLevel = 0;
                    CityData data = DB.DBManager.inst.DB_City.Get(tile.CityID);
                    if (data != null)
                        castleLevel = data.CityLevel;

                    // Rally is withheld only from a target with no alliance whose castle level is
                    // below the configured minimum. With a minimum of 10, an unallied level-8 city
                    // gets no rally, while the same city in any alliance does.
                    int rallyLevel = (int)ConfigManager.inst.DB_GameConfig.GetData("no_alliance_be_rally_target_min_level").Value;

                    bool canNotRally = (tile.AllianceID == 0) && (rallyLevel > castleLevel);
                    if (!canNotRally)
                    {
                        para.tList.Add(pair["enemyRally"]);
                    }
                    
                    // Attack is added whenever the combat condition held, regardless of the rally
                    // rule.
                    para.tList.Add(pair["enemyAttack"]);
                }
                
                //players of another alliance war group can't be attacked
                if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode && tile.UserData != null && tile.UserData.IsForeigner && tile.Location.K == PlayerData.inst.userData.world_id && tile.UserData.AcGroupId > 0 && tile.UserData.AcGroupId != PlayerData.inst.userData.AcGroupId)
                {
                    // List.Remove drops the first matching entry and just returns false when none
                    // is there, so removing enemyRally is harmless when canNotRally kept it out.
                    // Matching works because these are the same pair instances that were added
                    // above.
                    para.tList.Remove(pair["enemyScout"]);
                    para.tList.Remove(pair["enemyRally"]);
                    para.tList.Remove(pair["enemyAttack"]);
                }
            }
        }

        //show titles / allocate resources if im localking
        bool isLocalKing = PVPMap.IsLocalKing(tile);
        if (isLocalKing)
        {
            CityCircleBtnPara btnPara1 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_officical_position", "id_titles", new EventDelegate(() =>
            {
                // Both king lambdas read tile.Location.K and tile.OwnerID when clicked.
                // Utils.ShowKingdomTitleDetail receives that owner id.
                Utils.ShowKingdomTitleDetail(tile.Location.K, tile.OwnerID);
            }));
            para.tList.Add(btnPara1);
            CityCircleBtnPara btnPara2 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_allot_res", "id_allocate", new EventDelegate(() =>
            {
                // KingAllotResDlg is given the tile owner as playerId.
                UIManager.inst.OpenDlg("Wonder/KingAllotResDlg", new KingdomAllotResDlg.Parameter() { playerId = tile.OwnerID }, true, true, true);
            }));
            para.tList.Add(btnPara2);
        }
    }

    /// <summary>
    /// Own camps get info and recall. Other players' camps get a profile button, plus scout and
    /// attack when the camp is outside the player's alliance and is in the player's world_id, in
    /// the InHeitudi area, or allowed by CanAttackTargetTile. No sound is played for camps.
    /// </summary>
    public static void CreateCamp(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        if (tile.OwnerID == PlayerData.inst.uid)
        {
            para.tList.Add(pair["encampInfo"]);
            para.tList.Add(pair["encampRecall"]);
        }
        else
        {
            // The profile lambda reads tile.OwnerID when clicked, as in CreateCity.
            CityCircleBtnPara profileBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_profile", "kingdom_city_player_profile", new EventDelegate(() =>
            {
                UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlgDetail",
                           new PlayerProfileDlgDetail.Parameter()
                           {
                               uid = tile.OwnerID,
                           }, true, true, true);
            }));
            para.tList.Add(profileBtn);

            // The AllianceID <= 0 test treats an unallied camp as hostile even when the player
            // also has no alliance; a bare equality would match 0 to 0 and hide the attacks.
            if (tile.AllianceID <= 0 || tile.AllianceID != PlayerData.inst.allianceId)
            {
                if (tile.Location.K == PlayerData.inst.userData.world_id || PVPMap.InHeitudi(tile.Location) || AllianceWarPayload.Instance.CanAttackTargetTile(tile))
                {
                    para.tList.Add(pair["enemyEncampScout"]);
                    para.tList.Add(pair["enemyEncampAttack"]);
                }
            }
        }
    }

    /// <summary>
    /// Plays a type-specific sound when the encounter config is found, then opens
    /// PVEMonsterDetailDialog. The dialog opens even without a config as long as ResourceId is
    /// positive, and types with no case play nothing. No buttons are added.
    /// </summary>
    public static void CreateEncounter(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // A ResourceId of 0 or less means nothing happens at all, not even a sound.
        if (tile.ResourceId > 0)
        {
            WorldEncounterData encounterData = ConfigManager.inst.DB_WorldEncount.GetData(tile.ResourceId);
            if (encounterData != null)
            {
                switch (encounterData.type)
                {
                    case "cyclops":
                        AudioManager.Instance.PlaySound("sfx_monster_click_cyclops", false);
                        break;
                    case "dragon":
                        AudioManager.Instance.PlaySound("sfx_monster_click_dragon", false);
                        break;
                    case "goblin":
                        AudioManager.Instance.PlaySound("sfx_monster_click_goblin", false);
                        break;
                    case "lizard":
                        AudioManager.Instance.PlaySound("sfx_monster_click_lizard", false);
                        break;
                    case "dog":
                        AudioManager.Instance.PlaySound("sfx_monster_click_dog", false);
                        break;
                    case "wolf":
                        AudioManager.Instance.PlaySound("sfx_monster_click_wolf", false);
                        break;
                    default:

                        break;
                }
            }

            // The dialog gets only the tile's location; no encounter data is passed on.
            UIManager.inst.OpenDlg("PVEMonsterDetailDialog",
                new PVEMonsterDetailDialog.Parameter()
                {
                    coordinate = tile.Location
                }, true, true, true);
        }
    }

    /// <summary>
    /// Builds the menu for a gatherable tile. Foreign players are handled first and skip the level
    /// gate. Everyone else must meet the stronghold level for the resource kind; they then get info
    /// only outside the city's world, and ownership-based options inside it. PitMine tiles are
    /// exempt from the foreign shortcut and never show resTileInfo.
    /// </summary>
    public static void CreateResource(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // A foreign player outside the InHeitudi area, on a tile that is not a PitMine, gets info,
        // plus scout and attack when CanAttackTargetTile allows, and returns before the level
        // gate.
        if (tile.TileType != TileType.PitMine && PVPMap.IsForeigner() && !PVPMap.InHeitudi(location))
        {
            para.tList.Add(pair["resTileInfo"]);
            if (AllianceWarPayload.Instance.CanAttackTargetTile(tile))
            {
                para.tList.Add(pair["enemyScout"]);
                para.tList.Add(pair["enemyAttack"]);
            }
            return;
        }
        // Each basic resource type has a configured stronghold level. Any other tile type keeps
        // unlockedLevel at 0, so the gate never blocks it.
        long castleLevel = CityManager.inst.mStronghold.mLevel;
        int unlockedLevel = 0;
        if (tile.TileType == TileType.Resource1)
            unlockedLevel = (int)ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_food").Value;
        else if (tile.TileType == TileType.Resource2)
            unlockedLevel = (int)ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_wood").Value;
        else if (tile.TileType == TileType.Resource3)
            unlockedLevel = (int)ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_ore").Value;
        else if (tile.TileType == TileType.Resource4)
            unlockedLevel = (int)ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_silver").Value;
        // With a food unlock level of 6 and a stronghold at level 4, the toast shows and no
        // buttons are added. The string "1" and the level are passed to XLAT with the key.
        if (castleLevel < unlockedLevel)
        {
            var toastStr = Utils.XLAT("toast_resource_not_available_gather_description", "1", unlockedLevel.ToString());
            UIManager.inst.toast.Show(toastStr, null, 3f, true);
            return;
        }

        // Outside the city's world only the info entry appears, and PitMine tiles get nothing.
        if (tile.Location.K != PlayerData.inst.playerCityData.cityLocation.K)
        {
            if (tile.TileType != TileType.PitMine)
            {
                para.tList.Add(pair["resTileInfo"]);
            }
        }
        else
        {
            // Inside the city's world the options follow ownership. Own tile: info and callback.
            // Unoccupied (OwnerID 0): gather. Ally: profile, plus info except on PitMine. Anyone
            // else: profile, scout, info and attack, in that order.
            if (tile.OwnerID == PlayerData.inst.uid)
            {
                para.tList.Add(pair["resTileInfo"]);
                para.tList.Add(pair["troopcallback"]);
            }
            else if (tile.OwnerID == 0)
            {
                if (tile.TileType != TileType.PitMine)
                {
                    para.tList.Add(pair["resTileInfo"]);
                }
                para.tList.Add(pair["gatherresource"]);
            }
            else if (tile.AllianceID > 0 && tile.AllianceID == PlayerData.inst.allianceId)
            {
                // This profile lambda and the one in the next branch match those in CreateDigSite;
                // each opens PlayerProfileDlgDetail for tile.OwnerID read at click time.
                CityCircleBtnPara btnPara1 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_profile", "kingdom_city_player_profile", new EventDelegate(() =>
                {
                    UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlgDetail",
                           new PlayerProfileDlgDetail.Parameter()
                           {
                               uid = tile.OwnerID,
                           }, true, true, true);

                }));
                para.tList.Add(btnPara1);
                if (tile.TileType != TileType.PitMine)
                {
                    para.tList.Add(pair["resTileInfo"]);
                }
            }
            else
            {
                CityCircleBtnPara btnPara1 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_profile", "kingdom_city_player_profile", new EventDelegate(() =>
                {
                    UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlgDetail",
                           new PlayerProfileDlgDetail.Parameter()
                           {
                               uid = tile.OwnerID,
                           }, true, true, true);
                }));
                para.tList.Add(btnPara1);
                para.tList.Add(pair["enemyScout"]);
                if (tile.TileType != TileType.PitMine)
                {
                    para.tList.Add(pair["resTileInfo"]);
                }
                para.tList.Add(pair["enemyAttack"]);
            }
        }
    }
    /// <summary>
    /// Dig sites use the same ownership layout as CreateResource, with digsiteInfo and dig in place
    /// of resTileInfo and gatherresource. There is no stronghold gate and no PitMine special case.
    /// </summary>
    public static void CreateDigSite(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // A foreign player outside the InHeitudi area only ever sees the info entry; unlike
        // CreateResource, there is no CanAttackTargetTile path.
        if (PVPMap.IsForeigner()  && !PVPMap.InHeitudi(location))
        {
            para.tList.Add(pair["digsiteInfo"]);
            return;

        }

        if (tile.Location.K != PlayerData.inst.playerCityData.cityLocation.K)
        {
            para.tList.Add(pair["digsiteInfo"]);
        }
        else
        {
            // Inside the city's world, the order of entries for each owner case matches
            // CreateResource, so maintainers can compare the two methods side by side.
            if (tile.OwnerID == PlayerData.inst.uid)
            {
                para.tList.Add(pair["digsiteInfo"]);
                para.tList.Add(pair["troopcallback"]);
            }
            else if (tile.OwnerID == 0)
            {
                para.tList.Add(pair["digsiteInfo"]);
                para.tList.Add(pair["dig"]);
            }
            else if (tile.AllianceID > 0 && tile.AllianceID == PlayerData.inst.allianceId)
            {
                CityCircleBtnPara btnPara1 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_profile", "kingdom_city_player_profile", new EventDelegate(() =>
                {
                    UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlgDetail",
                           new PlayerProfileDlgDetail.Parameter()
                           {
                               uid = tile.OwnerID,
                           }, true, true, true);

                }));
                para.tList.Add(btnPara1);
                para.tList.Add(pair["digsiteInfo"]);
            }
            else
            {
                CityCircleBtnPara btnPara1 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_profile", "kingdom_city_player_profile", new EventDelegate(() =>
                {
                    UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlgDetail",
                           new PlayerProfileDlgDetail.Parameter()
                           {
                               uid = tile.OwnerID,
                           }, true, true, true);

                }));
                para.tList.Add(btnPara1);
                para.tList.Add(pair["enemyScout"]);
                para.tList.Add(pair["digsiteInfo"]);
                para.tList.Add(pair["enemyAttack"]);
            }
        }
    }
    
    /// <summary>
    /// Every path adds gveCampInfo first. Fallen knight and attack are added only when the tile's K
    /// equals the city's K and the foreign check passed.
    /// </summary>
    public static void CreateGVECamp(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // The sound plays before the foreign check, so every tap on a GVE camp is heard.
        AudioManager.Instance.StopAndPlaySound("sfx_gve_camp_click");
        if (PVPMap.IsForeigner() && !PVPMap.InHeitudi(location))
        {
            para.tList.Add(pair["gveCampInfo"]);
            return;
        }
        if (tile.Location.K != PlayerData.inst.playerCityData.cityLocation.K)
        {
            para.tList.Add(pair["gveCampInfo"]);
        }
        else
        {
            para.tList.Add(pair["gveCampInfo"]);
            para.tList.Add(pair["gveFallenKnight"]);
            para.tList.Add(pair["gveCampAttack"]);
        }
    }

    /// <summary>
    /// Opens KingdomBossDetailDialog after a click sound and adds no buttons. Missing boss data
    /// returns silently. A found config with an unlisted type plays the golem sound; a missing
    /// config plays nothing but the dialog still opens.
    /// </summary>
    public static void CreateKingdomBoss(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        var data = tile.KingdomBossData;
        if (data == null)
            return;
        if (data != null)
        {
            var config = ConfigManager.inst.DB_KingdomBoss.GetItem(data.configId);
            if (config != null)
            {
                switch (config.Type)
                {
                    case "vampire":
                        AudioManager.Instance.PlaySound("sfx_monster_click_event_vampire", false);
                        break;
                    case "nian":
                        AudioManager.Instance.PlaySound("sfx_monster_click_event_cny", false);
                        break;
                    default:
                        AudioManager.Instance.PlaySound("sfx_monster_click_boss_golem", false);
                        break;
                }
            }
        }
        // The dialog receives only the tile location.
        KingdomBossDetailDlg.Parameter parameter = new KingdomBossDetailDlg.Parameter();
        parameter.coordinate = tile.Location;
        UIManager.inst.OpenDlg("KingdomBoss/KingdomBossDetailDialog",
            parameter, true, true, true);
    }
    
    /// <summary>
    /// An alliance-war participant who is a foreigner gets only a toast. Otherwise vampire and nian
    /// play their sounds, any other type plays none (there is no default case, unlike
    /// CreateKingdomBoss), and WorldBossDetaillDlg opens for the tile.
    /// </summary>
    public static void CreateWorldBoss(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        if(AllianceWarPayload.Instance.IsPlayerCurrentJoined(0) && PlayerData.inst.userData.IsForeigner)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_assigned_opponent"), null, 3.0f, true);
            return;
        }

        var data = tile.WorldBossData;
        if (data != null)
        {
            var config = ConfigManager.inst.DB_WorldBoss.GetData(data.configId);
            if (config != null)
            {
                switch (config.Type)
                {
                    case "vampire":
                        AudioManager.Instance.PlaySound("sfx_monster_click_event_vampire", false);
                        break;
                    case "nian":
                        AudioManager.Instance.PlaySound("sfx_monster_click_event_cny", false);
                        break;
                }
            }
        }
        WorldBossDetaillDlg.Parameter parameter = new WorldBossDetaillDlg.Parameter();
        parameter.coordinate = tile.Location;
        UIManager.inst.OpenDlg("WorldBossDetaillDlg",
            parameter, true, true, true);
    }

    /// <summary>
    /// Builds the fortress menu in two stages. First the view entry: the owning alliance always
    /// gets it, plus the alliance war button when that alliance has joined. Another alliance's
    /// fortress shows the war button instead of the view when both alliances are joined in the same
    /// group. Then, past the attack gate, actions depend on ownership, state, OwnerAllianceID and
    /// the player's troops. A fortress not found by coordinate gets only the sound.
    /// </summary>
    public static void CreateAllianceFortress(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_kingdom_map_click_alliance_fort");
        AllianceFortressData afd = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(tile.Location);
        if (afd != null)
        {
            // infoBtnPara is built up front but added only on some paths. Its lambda passes the
            // fortress record captured now together with the tile.
            CityCircleBtnPara infoBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
            {
                UIManager.inst.OpenDlg("Alliance/AllianceFortressDetailDlg",
                new AllianceFortressDetailDlg.Parameter()
                {
                    cor = tile.Location,
                    allianceFrotressData = afd,
                    tileData = tile,
                }, true, true, true);
            }));
            if (afd.allianceId == PlayerData.inst.allianceId)
            {
                para.tList.Add(infoBtnPara);

                // For the owning alliance, the war button is added after the view button, not in
                // place of it.
                if (AllianceWarPayload.Instance.IsAllianceCurrentJoined(afd.allianceId))
                {
                    AddAcBuildingInfoButtonPara(tile, para);
                }
            }
            else
            {
                // IsAllianceInSameGroup is only consulted when the fortress's alliance has joined
                // the war, because the && short-circuits.
                if (AllianceWarPayload.Instance.IsAllianceCurrentJoined(afd.allianceId)
                    && AllianceWarPayload.Instance.IsAllianceInSameGroup(afd.allianceId, PlayerData.inst.allianceId))
                {
                    AddAcBuildingInfoButtonPara(tile, para);
                }
                else
                {
                    para.tList.Add(infoBtnPara);
                }
            }


            // Action buttons are skipped, leaving only the view entries, unless
            // CanAttackTargetTile allows the tile or the player is not a foreigner and the tile's
            // K equals current_world_id. Actions then appear only when the tile's K also equals
            // the city's K.
            if (!AllianceWarPayload.Instance.CanAttackTargetTile(tile)
                        && (PVPMap.IsForeigner() || tile.Location.K != PlayerData.inst.userData.current_world_id))
            {
                return;
            }

            if (tile.Location.K == PlayerData.inst.playerCityData.cityLocation.K)
            {
                //自己联盟的要塞
                if (afd.allianceId == PlayerData.inst.allianceId)
                {
                    AllianceBuildingStaticInfo buildingInfo = ConfigManager.inst.DB_AllianceBuildings.Get(afd.ConfigId);
                    // The view-features popup is offered only for a building config whose type is
                    // 0; a missing config skips it.
                    if (buildingInfo != null && buildingInfo.type == 0)
                    {
                        CityCircleBtnPara viewFuncBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_info", "id_view_features", new EventDelegate(() =>
                        {
                            AllianceFortressViewPopup.Parameter parameter = new AllianceFortressViewPopup.Parameter();
                            parameter.allianceId = PlayerData.inst.allianceId;
                            UIManager.inst.OpenPopup("Alliance/AllianceFortViewFunction", parameter);
                        }));
                        para.tList.Add(viewFuncBtn);
                    }
                    // For an unoccupied fortress of the player's alliance, IsFullDurability is
                    // tested before the state strings, so full durability gives guardfortress
                    // whatever the state. Otherwise the state picks build, repair, or rally and
                    // attack for demolishing. Other states add nothing.
                    if (afd.OwnerAllianceID == 0)
                    {
                        if (AllianceBuildUtils.IsFullDurability(afd))
                        {
                            para.tList.Add(pair["guardfortress"]);
                        }
                        else if ("building" == afd.State || "unComplete" == afd.State)
                        {
                            para.tList.Add(pair["buildfortress"]);
                        }
                        else if ("repairing" == afd.State || "broken" == afd.State)
                        {
                            para.tList.Add(pair["repairfortress"]);
                        }
                        else if ("demolishing" == afd.State)
                        {
                            para.tList.Add(pair["enemyRally"]);
                            para.tList.Add(pair["enemyAttack"]);
                        }
                    }
                    else
                    {
                        // Occupied by its own alliance: unComplete adds build whether or not the
                        // player has a troop there. Otherwise full durability gives garrison,
                        // IsComplete gives repair, and anything else gives build, each only
                        // without a troop of the player's. A troop adds recall and add-troops. If
                        // another alliance occupies it, rally and attack are offered instead.
                        if (afd.allianceId == afd.OwnerAllianceID)
                        {
                            if ("unComplete" == afd.State)
                            {
                                para.tList.Add(pair["buildfortress"]);
                            }
                            else if (AllianceBuildUtils.IsFullDurability(afd))
                            {
                                if (!AllianceBuildUtils.HasMyTroop(afd))
                                {
                                    CityCircleBtnPara guardBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_guard", "id_garrison", new EventDelegate(() =>
                                    {
                                        // The garrison lambda acts on the controller's current
                                        // tile rather than on the captured tile.
                                        PVPSystem.Instance.Controller.GuardCurTile();
                                    }));
                                    para.tList.Add(guardBtn);
                                }
                            }
                            else if (afd.IsComplete)
                            {
                                if (!AllianceBuildUtils.HasMyTroop(afd))
                                {
                                    para.tList.Add(pair["repairfortress"]);
                                }
                            }
                            else
                            {
                                if (!AllianceBuildUtils.HasMyTroop(afd))
                                {
                                    para.tList.Add(pair["buildfortress"]);
                                }
                            }

                            if (AllianceBuildUtils.HasMyTroop(afd))
                            {
                                para.tList.Add(pair["fortresstroopcallback"]);
                                // The add-troops handler is named by the string
                                // AddAllianceFortressTroop on PVPSystem's controller. The compiler
                                // does not check that string, so renaming that method breaks the
                                // button silently.
                                CityCircleBtnPara callBackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAllianceFortressTroop"));
                                para.tList.Add(callBackBtn);
                            }
                        }
                        else
                        {
                            para.tList.Add(pair["enemyRally"]);
                            para.tList.Add(pair["enemyAttack"]);
                        }
                    }
                }
                else
                {
                    // Another alliance's fortress: without a troop of the player's there, scout
                    // and rally are offered, in their alliance-war rob form when
                    // IsAllianceWarEnemy holds.
                    if (!AllianceBuildUtils.HasMyTroop(afd))
                    {
                        if (AllianceWarPayload.Instance.IsAllianceWarEnemy(tile))
                        {
                            para.tList.Add(pair["robEnemyScout"]);
                            para.tList.Add(pair["robRallyAllianceWarOre"]);
                        }
                        else
                        {
                            para.tList.Add(pair["enemyScout"]);
                            para.tList.Add(pair["enemyRally"]);
                        }
                    }

                    // When the player's alliance currently occupies this foreign fortress, a troop
                    // there gives recall and add-troops. Without one, a war enemy gets rob ore and
                    // any other gets demolish.
                    if (PlayerData.inst.allianceId == afd.OwnerAllianceID)
                    {
                        if (AllianceBuildUtils.HasMyTroop(afd))
                        {
                            para.tList.Add(pair["fortresstroopcallback"]);
                            CityCircleBtnPara callBackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAllianceFortressTroop"));
                            para.tList.Add(callBackBtn);
                        }
                        else if (AllianceWarPayload.Instance.IsAllianceWarEnemy(tile))
                        {
                            para.tList.Add(pair["robAllianceWarOre"]);
                        }
                        else
                        {
                            para.tList.Add(pair["demolishfortress"]);
                        }
                    }
                    else
                    {
                        // Occupied by someone else: a war enemy gives recall with the
                        // AddAcAllianceFortressTroop handler, or rob ore when the player has no
                        // troop there. Otherwise attack is offered while HasTroop reports any
                        // garrison, and demolish when none.
                        if (AllianceWarPayload.Instance.IsAllianceWarEnemy(tile))
                        {
                            if (AllianceBuildUtils.HasMyTroop(tile.FortressData))
                            {
                                para.tList.Add(pair["fortresstroopcallback"]);
                                CityCircleBtnPara callBackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAcAllianceFortressTroop"));
                                para.tList.Add(callBackBtn);
                            }
                            else
                            {
                                para.tList.Add(pair["robAllianceWarOre"]);
                            }
                        }
                        else
                        {
                            if (AllianceBuildUtils.HasTroop(afd))
                            {
                                para.tList.Add(pair["enemyAttack"]);
                            }
                            else
                            {
                                para.tList.Add(pair["demolishfortress"]);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the alliance war guard-info button for a fortress or temple tile. It adds nothing when
    /// the war data is empty or the player has no alliance. Every timing check runs inside the
    /// click lambda against the server time at the click, so the button appears before it is known
    /// whether it will work.
    /// </summary>
    private static void AddAcBuildingInfoButtonPara(TileData tile, KingdomCirclePara para)
    {
        if (ActivityManager.Instance.allianceWar.IsEmpty()
            || PlayerData.inst.allianceId <= 0)
        {
            return;
        }

        string guardString = string.Empty;
        // isSelfAlliance compares the tile with userData.AcAllianceId rather than with
        // PlayerData.inst.allianceId, and the lambda reuses this value at click time.
        bool isSelfAlliance = (tile.AllianceID == PlayerData.inst.userData.AcAllianceId);
        if (isSelfAlliance)
        {
            guardString = "alliance_war_guard_mine_name";
        }
        else
        {
            guardString = "alliance_war_guard_mine_name";
        }

        // AllianceBuildUtils returns the building's war owner; the code reads 0 as having no
        // owner.
        long acOwnerAllianceId = AllianceBuildUtils.GetAcOwnerAllianceId(tile);

        GameObject tagVfx = null;
        // The effect prefab is loaded and attached only for the player's own building when a
        // different, nonzero alliance is its war owner. In every other case tagVfx stays null.
        if (isSelfAlliance && acOwnerAllianceId != 0 && acOwnerAllianceId != PlayerData.inst.userData.AcAllianceId)
        {
            tagVfx = AssetManager.Instance.Load("Prefab/VFX/fx_icon_kingdom_enter_city") as GameObject;
        }
        CityCircleBtnPara guardInfoBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_guardores", guardString, new EventDelegate(() =>
        {
            AllianceWarActivityData data = ActivityManager.Instance.allianceWar;
            if (data != null)
            {
                // When the war runs in several steps, any state other than Opened blocks the click
                // with the pause toast before the time checks.
                if (data.IsDevicedToMultiSteps)
                {
                    var state = data.GetAllianceWarState();
                    if (state != AllianceWarActivityData.AllianceWarState.Opened)
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_pause_transfer_forbid"), null, 3f, true);
                        return;
                    }
                }
            }

            // For a joined player, a click before FightStartTime shows not-open and one at or
            // after FightEndTime shows must-start. With start 1000 and end 2000, clicks at 500 and
            // at 2000 toast, and 1500 continues. Players for whom IsAllianceCurrentJoined(0) is
            // false always reach the else branch.
            if (AllianceWarPayload.Instance.IsAllianceCurrentJoined(0) &&
                NetServerTime.inst.ServerTimestamp < ActivityManager.Instance.allianceWar.FightStartTime)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_not_open"), null, 3f, true);
                return;
            }
            else if (AllianceWarPayload.Instance.IsAllianceCurrentJoined(0) &&
                NetServerTime.inst.ServerTimestamp >= ActivityManager.Instance.allianceWar.FightEndTime)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_war_must_start_enter"), null, 3f, true);
                return;
            }
            else
            {
                // A member whose joinTime is at or after FightStartTime gets the new-member toast:
                // with start 1000, joinTime 1200 toasts and 900 continues. A missing member record
                // leaves joinTime at 0, which passes for any positive start.
                long joinTime = 0;
                var member = PlayerData.inst.allianceData.GetSelfMemberData();
                if (member != null)
                {
                    joinTime = member.joinTime;
                }
                if (joinTime >= ActivityManager.Instance.allianceWar.FightStartTime)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_new_member"), null, 3f, true);
                }
                else if (ActivityManager.Instance.allianceWar.IsEmpty() && isSelfAlliance)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_war_must_start_enter"), null, 3f, true);
                }
                else if (tile.TileType == TileType.AllianceFortress)
                {
                    // Fortress and temple tiles open the same detail dialog, each after its own
                    // capacity loader finishes. Other tile types do nothing once the checks pass.
                    AllianceBuildUtils.LoadMaxTroopCount(tile.FortressData, true, () =>
                    {
                        UIManager.inst.OpenDlg("Alliance/AllianceWarBuildingDetailDlg",
                                           new AllianceWarBuildingDetailDlg.Parameter
                                           {
                                               cor = tile.Location,
                                               tileData = tile,
                                           }, true, true, true);
                    });
                }
                else if (tile.TileType == TileType.AllianceTemple)
                {
                    AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, tile.TileType, true, () =>
                    {
                        UIManager.inst.OpenDlg("Alliance/AllianceWarBuildingDetailDlg",
                                           new AllianceWarBuildingDetailDlg.Parameter
                                           {
                                               cor = tile.Location,
                                               tileData = tile,
                                           }, true, true, true);
                    });
                }
            }
        }), true, null, tagVfx);
        // The button is constructed with true, null and tagVfx as its extra arguments, so an
        // attached effect travels with it.
        para.tList.Add(guardInfoBtn);
    }

    /// <summary>
    /// Builds the storehouse menu from tile.WareHouseData. For the player's alliance the state
    /// decides: Complete gives retrieve, details, an optional close and store; Freeze gives only a
    /// toast; any other state gives the construction view with build, recall and add-troop entries.
    /// Another alliance's storehouse gets one view button that leads to its alliance page.
    /// </summary>
    public static void CreateAllianceWarehouse(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_city_click_storehouse");
        var awhd = tile.WareHouseData;
        if (awhd != null)
        {
            if (awhd.AllianceId == PlayerData.inst.allianceId)
            {
                if (awhd.CurrentState == AllianceWareHouseData.State.Complete)
                {
                    // canfetch is computed once, when the menu opens, from the player's
                    // TotalWeight. It is passed to the button and also checked inside the lambda,
                    // so an open menu does not see later changes.
                    var rd = awhd.getResourceDataByUserId(PlayerData.inst.uid);
                    var canfetch = rd.TotalWeight > 0;
                    CityCircleBtnPara takeBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_retrive", "id_retrieve", new EventDelegate(() =>
                    {
                        if (canfetch)
                        {
                            var parameter = new AllianceWarehouseDlg.Parameter()
                            {
                                mode = AllianceWarehouseDlg.Mode.Takeback,
                                buildingConfigId = awhd.ConfigId
                            };
                            // Retrieve and store open the same AllianceStorehouse dialog and
                            // differ only in the mode field.
                            UIManager.inst.OpenDlg("Alliance/AllianceStorehouse", parameter, true, true, true);
                        }
                        else
                            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_alliance_storehouse_no_resources", true), null, 3f, true);
                    }), canfetch, "toast_alliance_storehouse_no_resources");

                    para.tList.Add(takeBtn);

                    CityCircleBtnPara viewMyResBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        //先请求一次刷新数据，考虑造榜单，侦查的影响
                        Hashtable postData = new Hashtable();
                        postData["alliance_id"] = awhd.AllianceId;
                        // Member info is requested first, and the details dialog opens only after
                        // a successful reply.
                        MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData, (bool ret, object data) =>
                        {
                            if (ret)
                            {
                                AllianceWarehouseDetailDlg.Parameter parameter = new AllianceWarehouseDetailDlg.Parameter() { warehouesConfigId = awhd.ConfigId };
                                UIManager.inst.OpenDlg("Alliance/AllianceWarehouseDetailDlg", parameter, true, true, true);
                            }
                        }, true);
                    }));
                    para.tList.Add(viewMyResBtn);

                    // The close button is built only while the storehouse holds resources.
                    // Utils.IsR5Member() is evaluated when the menu opens and passed with the
                    // leader-only key.
                    if (awhd.Resource.Count > 0)
                    {
                        CityCircleBtnPara recManBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_building_retract", "id_building_close", new EventDelegate(() =>
                        {
                            // Closing goes ahead only when a zone border is found for the
                            // storehouse and IsSomeoneAttackingMyFortress returns false for its
                            // FortressID. A null border also leads to the one-button cannot-close
                            // popup.
                            DB.ZoneBorderData info = DBManager.inst.DB_ZoneBorder.GetWareHouseAndHospitalZoneBorder(awhd.Location);
                            var canRelocate = ((info != null && Utils.IsSomeoneAttackingMyFortress(info.FortressID) == false));

                            if (canRelocate)
                            {
                                var config = ConfigManager.inst.DB_GameConfig.GetData("alliance_building_recycle_fund");
                                MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
                                param.title = Utils.XLAT("alliance_building_relocate_title");
                                // ValueInt of the recycle-fund config fills the first placeholder
                                // of the localized confirmation text.
                                param.content = string.Format(Utils.XLAT("alliance_building_close_storehouse_confirm_description"), config.ValueInt);
                                param.yes = Utils.XLAT("id_uppercase_confirm");
                                param.no = Utils.XLAT("id_uppercase_cancel");
                                param.yesCallback = () =>
                                {
                                    var data = new Hashtable();
                                    // On confirm, the request sends the warehouse id read from
                                    // tile.WareHouseData at that moment and the tile type as an
                                    // int. No reply callback is passed.
                                    data["building_id"] = tile.WareHouseData.WarehouseId;
                                    data["tile_type"] = (int)tile.TileType;
                                    MessageHub.inst.GetPortByAction("map:removeAllianceBuilding").SendRequest(data);
                                };
                                UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);

                            }
                            else
                            {
                                MessageBoxWith1Button.Parameter param = new MessageBoxWith1Button.Parameter();
                                param.Title = Utils.XLAT("alliance_building_cannot_close_title");
                                param.Content = Utils.XLAT("alliance_building_cannot_close_description");
                                param.Okay = Utils.XLAT("id_uppercase_confirm");
                                UIManager.inst.OpenPopup("MessageBoxWith1Button", param);
                            }

                        }), Utils.IsR5Member(), "alliance_notice_leader_only_description");
                        para.tList.Add(recManBtn);
                    }

                    // Store is disabled while any of the player's marches has type
                    // trade_warehouse, and the loop stops at the first one found. Like canfetch,
                    // the flag is fixed when the menu opens.
                    bool canstore = true;
                    List<MarchData> lst = DBManager.inst.DB_March.GetMarchListByUserId(PlayerData.inst.uid, false);
                    foreach (var item in lst)
                    {
                        if (item.type == MarchData.MarchType.trade_warehouse)
                        {
                            canstore = false;
                            break;
                        }
                    }

                    // The store lambda does nothing when canstore is false; the message key passed
                    // with the button is the only feedback on this path.
                    CityCircleBtnPara storeBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_store_resources", "id_store", new EventDelegate(() =>
                    {
                        if (canstore)
                        {
                            var parameter = new AllianceWarehouseDlg.Parameter()
                            {
                                mode = AllianceWarehouseDlg.Mode.Store,
                                buildingConfigId = awhd.ConfigId
                            };

                            UIManager.inst.OpenDlg("Alliance/AllianceStorehouse", parameter, true, true, true);
                        }

                    }), canstore, "toast_alliance_storehouse_already_marching");
                    para.tList.Add(storeBtn);

                }
                else if (awhd.CurrentState == AllianceWareHouseData.State.Freeze)
                {
                    // A frozen storehouse shows the low-defense toast and returns, so nothing but
                    // the sound happens.
                    UIManager.inst.toast.Show(ScriptLocalization.Get("toast_alliance_storehouse_defense_too_low", true),null, 3f, true);
                    return;
                }
                else
                {
                    // An unfinished storehouse's view waits for the max troop count to load before
                    // opening the construction dialog.
                    CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AllianceWarehouse, false, () =>
                                                                             {
                                                                                 var parameter = new AllianceBuildingConstructDetailDlg.Parameter()
                                                                                 {
                                                                                     type = TileType.AllianceWarehouse,
                                                                                     cor = tile.Location,
                                                                                     tileData = tile,
                                                                                 };
                                                                                 UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", parameter, true, true, true);
                                                                             });

                    }));
                    para.tList.Add(viewBtn);
                    // build appears when HasMyTroop is false, while recall and add-troops depend
                    // on the player's uid being a key in Troops.
                    if (!awhd.HasMyTroop)
                    {
                        para.tList.Add(pair["buildfortress"]);
                    }
                    var hasTroop = awhd.Troops.ContainsKey(PlayerData.inst.uid);
                    if (hasTroop)
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                        CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAllianceWareHouseTroop"));
                        para.tList.Add(callbackBtn);

                    }
                }
            }
            else
            {
                // For another alliance's storehouse the confirmation box shows one centered
                // button. Pressing it refreshes that alliance's detail and opens the
                // join-and-apply dialog, in view-only mode when the player already has an
                // alliance.
                CityCircleBtnPara viewMyResBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                {
                    var title = ScriptLocalization.Get("alliance_storehouse_title", true);
                    var description = ScriptLocalization.Get("alliance_storehouse_function_description", true);
                    var viewInfoText = ScriptLocalization.Get("id_uppercase_alliance_info", true);
                    UIManager.inst.ShowConfirmationBox(title, description, viewInfoText, string.Empty, ChooseConfirmationBox.ButtonState.OK_CENTER, () =>
                    {
                        //先请求一次刷新数据，考虑造榜单，侦查的影响
                        Hashtable postData = new Hashtable();
                        postData["alliance_id"] = awhd.AllianceId;
                        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(postData, (bool ret, object data) =>
                        {
                            if (ret)
                            {
                                AllianceJoinAndApplyDialog.Parameter tempParameter = new AllianceJoinAndApplyDialog.Parameter();
                                tempParameter.allianceData = DBManager.inst.DB_Alliance.Get(awhd.AllianceId);
                                tempParameter.justView = PlayerData.inst.allianceId > 0;
                                UIManager.inst.OpenDlg("Alliance/AllianceJoinAndApplyDialog", tempParameter, true, true, true);
                            }
                        }, true);
                    }, null, null);

                }));
                para.tList.Add(viewMyResBtn);
            }
        }
    }

    /// <summary>
    /// Builds the super mine menu. For the player's alliance, COMPLETE gives a gather-detail view
    /// with recall or gather, FREEZE gives only a toast, and any other state gives the construction
    /// view with build and troop entries. Another alliance's mine gets one view button leading to
    /// its alliance page. A null SuperMineData does nothing.
    /// </summary>
    public static void CreateAllianceSuperMine(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        var mine = tile.SuperMineData;
        if (mine != null)
        {
            string title = string.Empty;
            // BuildingType 3 to 6 choose the title and click sound for food, wood, ore and silver.
            // Any other value leaves title empty and plays nothing, and title is used only by the
            // other-alliance confirmation box.
            switch (mine.BuildingType)
            {
                case 3:
                    title = Utils.XLAT("alliance_resource_building_food_title");
                    AudioManager.Instance.StopAndPlaySound("sfx_rural_click_farm");
                    break;
                case 4:
                    title = Utils.XLAT("alliance_resource_building_wood_title");
                    AudioManager.Instance.StopAndPlaySound("sfx_rural_click_sawmill");
                    break;
                case 5:
                    title = Utils.XLAT("alliance_resource_building_ore_title");
                    AudioManager.Instance.StopAndPlaySound("sfx_rural_click_mine");
                    break;
                case 6:
                    title = Utils.XLAT("alliance_resource_building_silver_title");
                    AudioManager.Instance.StopAndPlaySound("sfx_rural_click_house");
                    break;
            }
            if (mine.AllianceId == PlayerData.inst.allianceId)
            {
                if (mine.CurrentState == AllianceSuperMineData.State.COMPLETE)
                {
                    // The parameter is filled before LoadAllianceBuildingInfo starts, and the
                    // gather dialog opens only from its completion callback.
                    CityCircleBtnPara viewMyResBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        var parameter = new AllianceBuildingGatherDetailDlg.Parameter();
                        parameter.buildingConfigId = mine.ConfigId;
                        parameter.cor = tile.Location;
                        parameter.tileData = tile;
                        AllianceBuildUtils.LoadAllianceBuildingInfo(tile.Location, TileType.AllianceSuperMine, () =>
                        {
                            UIManager.inst.OpenDlg("Alliance/AllianceBuildingGatherDetailDlg", parameter, true, true, true);

                        });
                    }));
                    para.tList.Add(viewMyResBtn);
                    var hasTroop = mine.Troops.ContainsKey(PlayerData.inst.uid);
                    List<MarchData> list = DBManager.inst.DB_March.GetMarchListByUserId(PlayerData.inst.uid, false);
                    // A troop already here gives recall, with no add-troops entry. Otherwise
                    // gather appears only when none of the player's marches targets a tile that
                    // the current mode's map reports as AllianceSuperMine. One such march is
                    // enough to hide it, and a null march list hides it too.
                    if (hasTroop)
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                    }
                    else if (list != null)
                    {
                        DynamicMapData map = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);
                        MarchData item = list.Find(x =>
                                          {
                                              // A march whose target has no entry in the map data
                                              // does not count against gathering.
                                              var data = map.GetReferenceAt(x.targetLocation);
                                              return data != null && data.TileType == TileType.AllianceSuperMine;
                                          });
                        if (item == null)
                        {
                            para.tList.Add(pair["gatherSuperMine"]);
                        }

                    }
                }
                else if (mine.CurrentState == AllianceSuperMineData.State.FREEZE)
                {
                    // A frozen mine shows the low-defense toast and returns, so the only effects
                    // are the sound and the toast.
                    UIManager.inst.toast.Show(ScriptLocalization.Get("toast_alliance_storehouse_defense_too_low", true),null, 3f, true);
                    return;
                }
                else
                {
                    CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        // The construction view waits for the max troop count before opening
                        // AllianceBuildingConstructDetailDlg with the mine's location and tile.
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AllianceSuperMine, false, () =>
                                                                             {
                                                                                 var parameter = new AllianceBuildingConstructDetailDlg.Parameter()
                                                                                 {
                                                                                     type = TileType.AllianceSuperMine,
                                                                                     cor = tile.Location,
                                                                                     tileData = tile,
                                                                                 };
                                                                                 UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", parameter, true, true, true);
                                                                             });

                    }));
                    para.tList.Add(viewBtn);
                    // build depends on HasMyTroop, while recall and add-troops depend on the
                    // player's uid in Troops, as in the storehouse.
                    if (!mine.HasMyTroop)
                    {
                        para.tList.Add(pair["buildfortress"]);
                    }
                    var hasTroop = mine.Troops.ContainsKey(PlayerData.inst.uid);
                    if (hasTroop)
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                        CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAllianceSuperMineTroop"));
                        para.tList.Add(callbackBtn);
                    }
                }
            }
            else
            {
                CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                {
                    // The confirmation box reuses the title chosen by BuildingType, so an unlisted
                    // type shows an empty title.
                    string message = Utils.XLAT("alliance_resource_building_tip");
                    string viewInfoText = Utils.XLAT("id_uppercase_alliance_info");
                    UIManager.inst.ShowConfirmationBox(title, message, viewInfoText, string.Empty, ChooseConfirmationBox.ButtonState.OK_CENTER, () =>
                    {
                        Hashtable postData = new Hashtable();
                        postData["alliance_id"] = mine.AllianceId;
                        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(postData, (bool ret, object data) =>
                        {
                            if (ret)
                            {
                                AllianceJoinAndApplyDialog.Parameter parameter = new AllianceJoinAndApplyDialog.Parameter();
                                parameter.allianceData = DBManager.inst.DB_Alliance.Get(mine.AllianceId);
                                parameter.justView = PlayerData.inst.allianceId > 0;
                                UIManager.inst.OpenDlg("Alliance/AllianceJoinAndApplyDialog", parameter, true, true, true);
                            }
                        }, true);
                    }, null, null);

                }));
                para.tList.Add(viewBtn);
            }
        }
    }

    /// <summary>
    /// Builds the portal menu. For the player's alliance, history and info come first; a complete
    /// portal then gets rally or an open button, and an unfinished one gets the construction view
    /// with build and troop entries. Another alliance's portal gets one features button. A null
    /// PortalData adds nothing after the sound.
    /// </summary>
    public static void CreateAlliancePortal(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_kingdom_map_click_alliance_portal");
        var data = tile.PortalData;
        if(data != null)
        {
            if(data.AllianceId == PlayerData.inst.allianceId)
            {
                var postData = new Hashtable();
                postData.Add("uid", PlayerData.inst.uid);
                // The boss data is requested as soon as the menu opens, not on a click. A
                // successful, non-null reply updates DB_AllianceBoss with the server time, and the
                // buttons below are built without waiting for it.
                MessageHub.inst.GetPortByAction("alliance:loadBoss").SendRequest(postData, (ret, orgData) => 
                {
                    if(ret && orgData != null)
                    {
                        DBManager.inst.DB_AllianceBoss.UpdateDatas(orgData as Hashtable, (long)NetServerTime.inst.ServerTimestamp);
                    }
                },true);
                CityCircleBtnPara historyBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_portal_history", "id_portal_history", new EventDelegate(() =>
                    {
                        UIManager.inst.OpenPopup("Alliance/AllianceBossHistoryPopup", null);
                    }));
                para.tList.Add(historyBtnPara);
                CityCircleBtnPara infoBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_description", "kingdom_resource_info", new EventDelegate(() =>
{
                    UIManager.inst.OpenPopup("Alliance/AlliancePortalInfoPopup", null);
                }));
                para.tList.Add(infoBtnPara);
                // A complete portal gives rally when the summon state is ACTIVATED_TO_RALLY and an
                // open button otherwise. state is captured when the menu opens, but the energy is
                // read when clicked.
                if(data.CurrentState == AlliancePortalData.State.COMPLETE)
                {
                    AlliancePortalData.BossSummonState state = AllianceBuildUtils.GetAlliancePortalBossSummonState();
                    if(state == AlliancePortalData.BossSummonState.ACTIVATED_TO_RALLY)
                    {
                        para.tList.Add(pair["enemyAllianceBossRally"]);
                    }
                    else
                    {
                        CityCircleBtnPara btnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_alliance_boss_trial", "id_open", new EventDelegate(() =>
                        {
                            if(state == AlliancePortalData.BossSummonState.CAN_ACTIVATE)
                                UIManager.inst.OpenDlg("Alliance/AllianceBossTrialListDlg", null, true, true, true);
                            else
                            {
                                // Unless the state is CAN_ACTIVATE, the trial list opens only once
                                // CurrentEnergy reaches the configured maximum. With a maximum of
                                // 1000, energy 999 opens the donate popup and 1000 opens the list.
                                var needEnergy = ConfigManager.inst.DB_GameConfig.GetData("alliance_boss_donate_energy_max").ValueInt;
                                if(data.CurrentEnergy >= needEnergy)
                                    UIManager.inst.OpenDlg("Alliance/AllianceBossTrialListDlg", null, true, true, true);
                                else
                                    UIManager.inst.OpenPopup("Alliance/AllianceBossDonatePopup", null);
                            }
                        }));
                        para.tList.Add(btnPara);
                    }
                }
                else
                {
                    CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        // The construction view waits for the max troop count before opening the
                        // dialog for this portal.
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AlliancePortal, false, () =>
                                                                             {
                                                                                 var parameter = new AllianceBuildingConstructDetailDlg.Parameter()
                                                                                 {
                                                                                     type = TileType.AlliancePortal,
                                                                                     cor = tile.Location,
                                                                                     tileData = tile,
                                                                                 };
                                                                                 UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", parameter, true, true, true);
                                                                             });

                    }));
                    para.tList.Add(viewBtn);
                    if(!data.HasMyTroop)
                    {
                        para.tList.Add(pair["buildfortress"]);
                    }
                    var hasTroop = data.Troops.ContainsKey(PlayerData.inst.uid);
                    if(hasTroop)
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                        // The add-troops handler is the string AddAlliancePortalTroop on the
                        // controller, so it is not checked at compile time.
                        CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAlliancePortalTroop"));
                        para.tList.Add(callbackBtn);
                    }
                }
            }
            else
            {
                // Another alliance's portal gets view-features, which shows the portal description
                // and then leads to that alliance's page.
                CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_features", new EventDelegate(() =>
                {
                    string title = Utils.XLAT("alliance_portal_uppercase_name");
                    string message = Utils.XLAT("alliance_portal_description");
                    string viewInfoText = Utils.XLAT("id_uppercase_alliance_info");
                    UIManager.inst.ShowConfirmationBox(title, message, viewInfoText, string.Empty, ChooseConfirmationBox.ButtonState.OK_CENTER, () =>
                    {
                        //先请求一次刷新数据，考虑造榜单，侦查的影响
                        Hashtable postData = new Hashtable();
                        postData["alliance_id"] = data.AllianceId;
                        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(postData, (bool ret, object orgData) =>
                        {
                            if (ret)
                            {
                                AllianceJoinAndApplyDialog.Parameter parameter = new AllianceJoinAndApplyDialog.Parameter();
                                parameter.allianceData = DBManager.inst.DB_Alliance.Get(data.AllianceId);
                                parameter.justView = PlayerData.inst.allianceId > 0;
                                UIManager.inst.OpenDlg("Alliance/AllianceJoinAndApplyDialog", parameter, true, true, true);
                            }
                        }, true);
                    }, null, null);

                }));
                para.tList.Add(viewBtn);
            }
        }
    }

    /// <summary>
    /// Builds the hospital menu. For the player's alliance, COMPLETE gives details, an optional
    /// close and heal; any other state gives the construction view with build and troop entries.
    /// Another alliance's hospital gets one features button that leads to its alliance page. A null
    /// HospitalData adds nothing after the sound.
    /// </summary>
    public static void CreateAllianceHospital(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_city_click_hospital");
        var htd = tile.HospitalData;
        if (htd != null)
        {
            if (htd.AllianceID == PlayerData.inst.allianceId)
            {
                if (htd.CurrentState == AllianceHospitalData.State.COMPLETE)
                {
                    CityCircleBtnPara viewMyResBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        Hashtable postData = new Hashtable();
                        postData["alliance_id"] = htd.AllianceID;
                        // Member info is refreshed first, and the hospital detail dialog opens
                        // only after a successful reply, with both the tile and the hospital
                        // record.
                        MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData, (bool ret, object data) =>
                        {
                            if (ret)
                            {
                                AllianceHospitalDetailDialog.Parameter parameter = new AllianceHospitalDetailDialog.Parameter();
                                parameter.tileData = tile;
                                parameter.hospitalData = htd;
                                UIManager.inst.OpenDlg("Alliance/AllianceHospitalDetailDialog", parameter, true, true, true);
                            }
                        }, true);
                    }));
                    para.tList.Add(viewMyResBtn);
                    // The close button is built only while InjuredTroops is not empty, and its
                    // enable flag comes from Utils.IsR5Member() when the menu opens.
                    if (htd.InjuredTroops.Count > 0)
                    {
                        CityCircleBtnPara recManBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_building_retract", "id_building_close", new EventDelegate(() =>
                        {
                            // Closing needs a zone border for the hospital and no attack on its
                            // FortressID, as for the storehouse.
                            DB.ZoneBorderData info = DBManager.inst.DB_ZoneBorder.GetWareHouseAndHospitalZoneBorder(htd.Location);
                            var canRelocate = ((info != null && Utils.IsSomeoneAttackingMyFortress(info.FortressID) == false));

                            if (canRelocate)
                            {
                                var config = ConfigManager.inst.DB_GameConfig.GetData("alliance_building_recycle_fund");
                                MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
                                param.title = Utils.XLAT("alliance_building_relocate_title");
                                param.content = string.Format(Utils.XLAT("alliance_building_close_hospital_confirm_description"), config.ValueInt);
                                param.yes = Utils.XLAT("id_uppercase_confirm");
                                param.no = Utils.XLAT("id_uppercase_cancel");
                                param.yesCallback = () =>
                                {
                                    var data = new Hashtable();
                                    // The confirm request reads BuildingID from tile.HospitalData
                                    // at that moment and sends the tile type as an int.
                                    data["building_id"] = tile.HospitalData.BuildingID;
                                    data["tile_type"] = (int)tile.TileType;
                                    MessageHub.inst.GetPortByAction("map:removeAllianceBuilding").SendRequest(data);
                                };
                                UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);

                            }
                            else
                            {
                                MessageBoxWith1Button.Parameter param = new MessageBoxWith1Button.Parameter();
                                param.Title = Utils.XLAT("alliance_building_cannot_close_title");
                                param.Content = Utils.XLAT("alliance_building_cannot_close_description");
                                param.Okay = Utils.XLAT("id_uppercase_confirm");
                                UIManager.inst.OpenPopup("MessageBoxWith1Button", param);
                            }

                        }), Utils.IsR5Member(), "alliance_notice_leader_only_description");
                        para.tList.Add(recManBtn);
                    }
                    // heal is added for every complete hospital of the player's alliance, whether
                    // or not the close button appeared.
                    CityCircleBtnPara healBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_alliance_heal", "id_alliance_heal", new EventDelegate(() =>
                    {
                        UIManager.inst.OpenDlg("Alliance/AllianceHospitalHealDlg", null, true, true, true);
                    }));
                    para.tList.Add(healBtn);
                }
                else
                {
                    CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        // This construction dialog is given only the type and location, without
                        // the tile.
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AllianceHospital, false, () =>
                                                                             {
                                                                                 var parameter = new AllianceBuildingConstructDetailDlg.Parameter()
                                                                                 {
                                                                                     type = TileType.AllianceHospital,
                                                                                     cor = tile.Location,
                                                                                 };
                                                                                 UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", parameter, true, true, true);
                                                                             });

                    }));
                    para.tList.Add(viewBtn);
                    if (!htd.HasMyTroop)
                    {
                        para.tList.Add(pair["buildfortress"]);
                    }
                    var hasTroop = htd.Troops.ContainsKey(PlayerData.inst.uid);
                    if (hasTroop)
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                        CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAllianceHospitalTroop"));
                        para.tList.Add(callbackBtn);
                    }
                }
            }
            else
            {
                // Another alliance's hospital: the features box leads to that alliance's detail
                // refresh and the join-and-apply dialog.
                CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_features", new EventDelegate(() =>
                {
                    string title = Utils.XLAT("alliance_hospital_uppercase_name");
                    string message = Utils.XLAT("alliance_hospital_features_description");
                    string viewInfoText = Utils.XLAT("id_uppercase_alliance_info");
                    UIManager.inst.ShowConfirmationBox(title, message, viewInfoText, string.Empty, ChooseConfirmationBox.ButtonState.OK_CENTER, () =>
                    {
                        //先请求一次刷新数据，考虑造榜单，侦查的影响
                        Hashtable postData = new Hashtable();
                        postData["alliance_id"] = htd.AllianceID;
                        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(postData, (bool ret, object orgData) =>
                        {
                            if (ret)
                            {
                                AllianceJoinAndApplyDialog.Parameter parameter = new AllianceJoinAndApplyDialog.Parameter();
                                parameter.allianceData = DBManager.inst.DB_Alliance.Get(htd.AllianceID);
                                parameter.justView = PlayerData.inst.allianceId > 0;
                                UIManager.inst.OpenDlg("Alliance/AllianceJoinAndApplyDialog", parameter, true, true, true);
                            }
                        }, true);
                    }, null, null);

                }));
                para.tList.Add(viewBtn);
            }


        }
    }

    /// <summary>
    /// Builds the hero hall menu. For the player's alliance, UNCOMPLETE or BUILDING gives the
    /// construction view, build and troop entries; every other state gives close, info and hero
    /// hall buttons. Another alliance's hall gets one features button leading to its alliance page.
    /// Missing ValhallaData returns right after the sound.
    /// </summary>
    public static void CreateAllianceValhalla(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_city_click_hospital");
        var valhalla = tile.ValhallaData;
        if(valhalla == null)
            return;
        if(PlayerData.inst.allianceId == valhalla.AllianceID)
        {
            if(valhalla.CurrentState == AllianceValhallaData.State.UNCOMPLETE || valhalla.CurrentState == AllianceValhallaData.State.BUILDING)
            {
                CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                {
                    AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AllianceValhalla, false, () =>
                    {
                        var parameter = new AllianceBuildingConstructDetailDlg.Parameter()
                        {
                            type = TileType.AllianceValhalla,
                            cor = tile.Location,
                        };
                        UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", parameter, true, true, true);
                    });
                   
                }));
                para.tList.Add(viewBtn);
                if (!valhalla.HasMyTroop)
                {
                    para.tList.Add(pair["buildfortress"]);
                }
                var hasTroop = valhalla.Troops.ContainsKey(PlayerData.inst.uid);
                if (hasTroop)
                {
                    para.tList.Add(pair["fortresstroopcallback"]);
                    CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAllianceValhallaTroop"));
                    para.tList.Add(callbackBtn);
                }
            }
            else
            {
                // Once past construction, close is always built here, but is enabled through
                // Utils.IsR5Member() at menu time.
                CityCircleBtnPara recManBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_building_retract", "id_building_close", new EventDelegate(() =>
                {
                    // Closing needs a zone border for the hall and no attack on its FortressID.
                    DB.ZoneBorderData info = DBManager.inst.DB_ZoneBorder.GetWareHouseAndHospitalZoneBorder(valhalla.Location);
                    var canRelocate = ((info != null && Utils.IsSomeoneAttackingMyFortress(info.FortressID) == false));

                    if (canRelocate)
                    {
                        var config = ConfigManager.inst.DB_GameConfig.GetData("alliance_building_recycle_fund");
                        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
                        param.title = Utils.XLAT("alliance_building_relocate_title");
                        // The fund value is passed to GetWithMultyContents as a string rather than
                        // formatted with string.Format.
                        param.content = ScriptLocalization.GetWithMultyContents("alliance_building_close_valhalla_confirm_description", true, config.ValueInt.ToString());
                        param.yes = Utils.XLAT("id_uppercase_confirm");
                        param.no = Utils.XLAT("id_uppercase_cancel");
                        param.yesCallback = () =>
                        {
                            var data = new Hashtable();
                            data["building_id"] = tile.ValhallaData.BuildingID;
                            data["tile_type"] = (int)tile.TileType;
                            MessageHub.inst.GetPortByAction("map:removeAllianceBuilding").SendRequest(data);
                        };
                        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);

                    }
                    else
                    {
                        MessageBoxWith1Button.Parameter param = new MessageBoxWith1Button.Parameter();
                        param.Title = Utils.XLAT("alliance_building_cannot_close_title");
                        param.Content = Utils.XLAT("alliance_building_cannot_close_description");
                        param.Okay = Utils.XLAT("id_uppercase_confirm");
                        UIManager.inst.OpenPopup("MessageBoxWith1Button", param);
                    }

                }), Utils.IsR5Member(), "alliance_notice_leader_only_description");
                para.tList.Add(recManBtn);
                CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_description", "kingdom_resource_info", new EventDelegate(() =>
                {
                    // The portal info popup is reused, with TileType.AllianceValhalla passed as
                    // its parameter.
                    var pars = new AlliancePortalInfoPopup.Parameter(TileType.AllianceValhalla);
                    UIManager.inst.OpenPopup("Alliance/AlliancePortalInfoPopup", pars);
                }));
                para.tList.Add(viewBtn);
                CityCircleBtnPara heroHallBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_alliance_valhalla", "alliance_hero_hall_title", new EventDelegate(() =>
                {
                    // ValhallaPayload opens the hall's main UI directly, without a request from
                    // this code.
                    ValhallaPayload.Instance.OpenValhallaMainUI();
                }));
                para.tList.Add(heroHallBtn);
            }
        }
        else
        {
            CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_features", new EventDelegate(() =>
            {
                string title = Utils.XLAT("alliance_hero_hall_title");
                string message = Utils.XLAT("alliance_hero_hall_description");
                string viewInfoText = Utils.XLAT("id_uppercase_alliance_info");
                UIManager.inst.ShowConfirmationBox(title, message, viewInfoText, string.Empty, ChooseConfirmationBox.ButtonState.OK_CENTER, () =>
                {
                    //先请求一次刷新数据，考虑造榜单，侦查的影响
                    Hashtable postData = new Hashtable();
                    postData["alliance_id"] = valhalla.AllianceID;
                    MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(postData, (bool ret, object orgData) =>
                    {
                        if (ret)
                        {
                            AllianceJoinAndApplyDialog.Parameter parameter = new AllianceJoinAndApplyDialog.Parameter();
                            parameter.allianceData = DBManager.inst.DB_Alliance.Get(valhalla.AllianceID);
                            parameter.justView = PlayerData.inst.allianceId > 0;
                            UIManager.inst.OpenDlg("Alliance/AllianceJoinAndApplyDialog", parameter, true, true, true);
                        }
                    }, true);
                }, null, null);
            }));
            para.tList.Add(viewBtn);
        }
    }

    /// <summary>
    /// Builds the temple menu. For the player's alliance, unfinished temples get the construction
    /// view and build; finished ones get the defend view, spells, and guard, repair or troop
    /// entries by occupier and state. Another alliance's temple follows the fortress layout after
    /// the same attack gate. A null TempleData adds nothing after the sound.
    /// </summary>
    public static void CreateAllianceTemple(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.StopAndPlaySound("sfx_kingdom_map_click_alliance_altar");
        AllianceTempleData ad = tile.TempleData;
        if (ad != null)
        {
            if (ad.allianceId == PlayerData.inst.allianceId)
            {
                // Unfinished own temple: the construction view, the war button if the alliance has
                // joined, and build when the player has no troop there.
                if ("unComplete" == ad.State || "building" == ad.State)
                {
                    CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AllianceTemple, false, () =>
                        {
                            var parameter = new AllianceBuildingConstructDetailDlg.Parameter()
                            {
                                type = TileType.AllianceTemple,
                                cor = tile.Location,
                                tileData = tile,
                            };
                            UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", parameter, true, true, true);
                        });

                    }));
                    para.tList.Add(viewBtn);

                    if (AllianceWarPayload.Instance.IsAllianceCurrentJoined(ad.allianceId))
                    {
                        AddAcBuildingInfoButtonPara(tile, para);
                    }

                    if (!AllianceBuildUtils.HasMyTroop(ad))
                    {
                        para.tList.Add(pair["buildfortress"]);
                    }
                }
                else
                {
                    // A finished own temple uses the defend-detail dialog instead of the
                    // construction one.
                    CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AllianceTemple, false, () =>
                        {
                            var parameter = new AllianceBuildingDefendDetailDlg.Parameter()
                            {
                                type = TileType.AllianceTemple,
                                cor = tile.Location,
                                tileData = tile,
                            };
                            UIManager.inst.OpenDlg("Alliance/AllianceBuildingDefendDetailDlg", parameter, true, true, true);
                        });
                    }));
                    para.tList.Add(viewBtn);

                    if (AllianceWarPayload.Instance.IsAllianceCurrentJoined(ad.allianceId))
                    {
                        AddAcBuildingInfoButtonPara(tile, para);
                    }

                    // Actions for a finished own temple need the player not to be a foreigner and
                    // the tile's K to equal current_world_id. Unlike the foreign-temple gate,
                    // CanAttackTargetTile is not consulted.
                    if (PVPMap.IsForeigner() || tile.Location.K != PlayerData.inst.userData.current_world_id)
                    {
                        return;
                    }

                    // Not demolishing: spells is always offered. Guard, repair, build and troop
                    // entries follow only when the player's alliance or no alliance occupies the
                    // temple. Demolishing gives rally and attack instead.
                    if ("demolishing" != ad.State)
                    {
                        CityCircleBtnPara viewSkillBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_spell", "id_spells", new EventDelegate(() =>
{
    UIManager.inst.OpenDlg("Alliance/AllianceTempleSkillDlg", null, true, true, true);
}));
                        para.tList.Add(viewSkillBtn);
                        //alliance member
                        if (ad.OwnerAllianceID == PlayerData.inst.allianceId || ad.OwnerAllianceID == 0)
                        {
                            // At full durability, garrison appears without a troop of the
                            // player's, and spell charge appears whenever DB_AllianceMagic reports
                            // a current power-up skill.
                            if (AllianceBuildUtils.IsFullDurability(ad))
                            {
                                if (!AllianceBuildUtils.HasMyTroop(ad))
                                {
                                    CityCircleBtnPara guardBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_guard", "id_garrison", new EventDelegate(() =>
                                    {
                                        PVPSystem.Instance.Controller.GuardCurTile();
                                    }));
                                    para.tList.Add(guardBtn);
                                }
                                AllianceMagicData powerUpSkillData = DBManager.inst.DB_AllianceMagic.GetCurrentPowerUpSkill();
                                if (powerUpSkillData != null)
                                {
                                    CityCircleBtnPara powerUpBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_spell_charge", "id_spell_charge", new EventDelegate(() =>
                                    {
                                        UIManager.inst.OpenPopup("Alliance/DragonAltarPowerUpPopup", null);
                                    }));
                                    para.tList.Add(powerUpBtn);
                                }                              
                            }
                            else if ("building" == ad.State || "unComplete" == ad.State)
                            {
                                if (!AllianceBuildUtils.HasMyTroop(ad))
                                {
                                    para.tList.Add(pair["buildfortress"]);
                                }
                            }
                            else if ("repairing" == ad.State || "broken" == ad.State)
                            {
                                if (!AllianceBuildUtils.HasMyTroop(ad))
                                {
                                    para.tList.Add(pair["repairfortress"]);
                                }
                                
                            }

                            // Recall and add-troops depend on the player's uid in Troops,
                            // independent of the state chain above.
                            var hasTroop = ad.Troops.ContainsKey(PlayerData.inst.uid);
                            if (hasTroop)
                            {
                                para.tList.Add(pair["fortresstroopcallback"]);
                                CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddAllianceTempleTroop"));
                                para.tList.Add(callbackBtn);
                            }
                        }
                    }
                    else
                    {
                        para.tList.Add(pair["enemyRally"]);
                        para.tList.Add(pair["enemyAttack"]);
                    }
                }
            }
            else
            {
                // The war button replaces the view when both alliances are joined in the same
                // group, as for fortresses.
                if (AllianceWarPayload.Instance.IsAllianceCurrentJoined(ad.allianceId) &&
                    AllianceWarPayload.Instance.IsAllianceInSameGroup(ad.allianceId, PlayerData.inst.allianceId))
                {
                    AddAcBuildingInfoButtonPara(tile, para);
                }
                else
                {
                    CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_fort_view", "id_view_details", new EventDelegate(() =>
                    {
                        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tile.Location, TileType.AllianceTemple, false, () =>
                        {
                            var parameter = new AllianceBuildingConstructDetailDlg.Parameter()
                            {
                                type = TileType.AllianceTemple,
                                cor = tile.Location,
                                tileData = tile,
                            };
                            UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", parameter, true, true, true);
                        });

                    }));
                    para.tList.Add(viewBtn);
                }

                // Actions need CanAttackTargetTile, or the player not being a foreigner with the
                // tile's K equal to current_world_id.
                if (!AllianceWarPayload.Instance.CanAttackTargetTile(tile)
                        && (PVPMap.IsForeigner() || tile.Location.K != PlayerData.inst.userData.current_world_id))
                {
                    return;
                }

                // Without a troop of the player's here, scout and rally are offered, in their rob
                // form for an alliance war enemy.
                if (!AllianceBuildUtils.HasMyTroop(tile.TempleData))
                {
                    if (AllianceWarPayload.Instance.IsAllianceWarEnemy(tile))
                    {
                        para.tList.Add(pair["robEnemyScout"]);
                        para.tList.Add(pair["robRallyAllianceWarOre"]);
                    }
                    else
                    {
                        para.tList.Add(pair["enemyScout"]);
                        para.tList.Add(pair["enemyRally"]);
                    }
                }

                // If the player's alliance occupies the temple, a troop gives recall and
                // add-troops. Otherwise a war enemy gets rob ore, and any other temple gets
                // demolish.
                if (PlayerData.inst.allianceId == ad.OwnerAllianceID)
                {
                    if (ad.Troops.ContainsKey(PlayerData.inst.uid))
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                        CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement",
                                                                              "throne_add_troops_name",
                                                                              new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller,
                                                                                                "AddAllianceTempleTroop"));
                        para.tList.Add(callbackBtn);

                    }
                    else if (AllianceWarPayload.Instance.IsAllianceWarEnemy(tile))
                    {
                        para.tList.Add(pair["robAllianceWarOre"]);
                    }
                    else
                    {
                        para.tList.Add(pair["demolishfortress"]);
                    }
                }
                else
                {
                    // Occupied by someone else: a war enemy gives recall with
                    // AddAcAllianceTempleTroop or rob ore. Otherwise Troops.Count decides between
                    // attack and demolish, where the fortress code calls HasTroop.
                    if (AllianceWarPayload.Instance.IsAllianceWarEnemy(tile))
                    {
                        if (AllianceBuildUtils.HasMyTroop(tile.TempleData))
                        {
                            para.tList.Add(pair["fortresstroopcallback"]);
                            CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement",
                                                                                  "throne_add_troops_name",
                                                                                  new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller,
                                                                                                    "AddAcAllianceTempleTroop"));
                            para.tList.Add(callbackBtn);
                        }
                        else
                        {
                            para.tList.Add(pair["robAllianceWarOre"]);
                        }
                    }
                    else if (ad.Troops.Count > 0)
                    {
                        para.tList.Add(pair["enemyAttack"]);
                    }
                    else
                    {
                        para.tList.Add(pair["demolishfortress"]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the wonder menu from the wonder record for the tile's K. A status button always comes
    /// first. The fighting state adds alliance-dependent combat or troop entries, and the protected
    /// state adds titles, treasury and, for a local or temporary king, settings. A rank button ends
    /// the ring unless the fighting branch returned early.
    /// </summary>
    public static void CreateWonder(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.PlaySound("sfx_kingdom_map_click_wonder", false);
        // The record is looked up by the tile's K rather than by the tile itself.
        var data = DBManager.inst.DB_Wonder.Get(tile.Location.K);
        if (data == null)
            return;

        // A wonder still marked unOpen after its StateChangeTime gets no menu, only the sound.
        if (NetServerTime.inst.ServerTimestamp > data.StateChangeTime && data.State == "unOpen")
            return;

        CityCircleBtnPara infoBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_avalon_state", "id_throne_status", new EventDelegate(() =>
        {
            WonderStatePopup.Parameter parameter = new WonderStatePopup.Parameter();
            // The status popup gets only the world id; the tower variant also sets townerId.
            parameter.worldId = data.WORLD_ID;

            UIManager.inst.OpenPopup("Wonder/KingdomStatePopup", parameter);
        }));
        para.tList.Add(infoBtnPara);
        if ("fighting" == data.State)
        {
            var city = DBManager.inst.DB_City.GetByUid(PlayerData.inst.uid);
            // While fighting, a player whose city is in another K keeps only the status button,
            // and this return also skips the rank button.
            if (city.cityLocation.K != tile.Location.K)
            {
                return;
            }
            // A player without an alliance sees attack or occupy, depending on whether the wonder
            // is owned, but both only show a toast when clicked.
            if (PlayerData.inst.allianceId == 0)
            {
                if (data.OWNER_ALLIANCE_ID != 0)
                {
                    CityCircleBtnPara attackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_attack", "kingdom_city_player_attack", new EventDelegate(() =>
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_throne_attack_need_alliance"));
                    }));
                    para.tList.Add(attackBtn);
                }
                else
                {
                    CityCircleBtnPara occupyBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_attack", "kingdom_tile_occupy", new EventDelegate(() =>
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_throne_miniwonder_need_alliance"));
                    }));
                    para.tList.Add(occupyBtn);
                }
            }
            else if (data.OWNER_ALLIANCE_ID == PlayerData.inst.allianceId || data.OWNER_ALLIANCE_ID == 0)
            {
                // Owned by the player's alliance: troop details, then rally and reinforce when
                // MyTroopId is 0, or add-troops otherwise. Unowned: rally and zhanlingWonder.
                if (data.OWNER_ALLIANCE_ID != 0)
                {
                    CityCircleBtnPara detailBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_details", "id_troop_details", new EventDelegate(() =>
                    {
                        // The march popup opens only after the capacity callback returns, with the
                        // tile and that capacity.
                        WonderUtils.LoadWonderMaxTroopCount(data.WORLD_ID, capacity =>
                        {
                            UI.UIManager.inst.OpenPopup("Wonder/KingdomWarMarchPopup", new KingdomWarMarchPopup.Parameter()
                            {
                                tileData = tile,
                                troopCapacity = capacity,
                            });
                        });
                    }));
                    para.tList.Add(detailBtn);
                    if (data.MyTroopId == 0)
                    {
                        CityCircleBtnPara occupyBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_rally", "id_appointed_lords", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "RallyCurTile"));
                        para.tList.Add(occupyBtn);
                        para.tList.Add(pair["allyReinforce"]);
                    }
                    else
                    {
                        CityCircleBtnPara txt5Btn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddWonderTroop"));
                        para.tList.Add(txt5Btn);
                    }
                }
                else
                {
                    para.tList.Add(pair["enemyRally"]);
                    para.tList.Add(pair["zhanlingWonder"]);
                }

                // Troops can be null, so the recall test checks it first.
                if (data.Troops != null)
                {
                    var hasTroop = data.Troops.ContainsKey(PlayerData.inst.uid);
                    if (hasTroop)
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                    }
                }
            }
            else
            {
                // A wonder held by another alliance gets scout, rally and attack.
                para.tList.Add(pair["enemyScout"]);
                para.tList.Add(pair["enemyRally"]);
                para.tList.Add(pair["enemyAttack"]);
            }
        }
        else if ("protected" == data.State)
        {
            // Protected state: titles are shown with owner id 0, treasury for the tile's K, and
            // settings only for a local or temporary king.
            CityCircleBtnPara btnPara1 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_officical_position", "id_titles", new EventDelegate(() =>
            {
                Utils.ShowKingdomTitleDetail(tile.Location.K, 0);
            }));
            para.tList.Add(btnPara1);

            CityCircleBtnPara btnPara2 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_national_treasury", "id_treasury", new EventDelegate(() =>
                    {
                        WonderUtils.ShowKingdomTreasury(tile.Location.K);
                    }));
            para.tList.Add(btnPara2);

            bool isLocalKing = PVPMap.IsLocalKing(tile) || PVPMap.IsLocalTempKing(tile);
            if (isLocalKing)
            {
                CityCircleBtnPara btnPara3 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_settings", "id_king_settings", new EventDelegate(() =>
                        {
                            UIManager.inst.OpenDlg("Wonder/KingdomSettingDlg", new WonderSettingDlg.Parameter() { kingdomId = tile.Location.K }, true, true, true);
                        }));
                para.tList.Add(btnPara3);
            }
        }

        // The occupy-rank button is appended after every state that did not return early.
        CityCircleBtnPara btnPara4 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_occupy_rank", "throne_occupy_rank", new EventDelegate(() =>
         {
             WonderUtils.ShowWonderWarRankPopup(tile.Location.K);
         }));
        para.tList.Add(btnPara4);
    }

    /// <summary>
    /// Follows CreateWonder for a tower record taken from the tile. It passes TOWER_ID to the
    /// status popup and capacity loader, labels the details march_troops, uses AddWonderTowerTroop,
    /// and has no final rank button.
    /// </summary>
    public static void CreateWonderTower(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        AudioManager.Instance.PlaySound("sfx_kingdom_map_click_miniwonder", false);
        var data = tile.WonderTowerData;
        if (data == null)
            return;

        if (NetServerTime.inst.ServerTimestamp > data.StateChangeTime && data.State == "unOpen")
            return;

        CityCircleBtnPara infoBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_avalon_state", "id_throne_status", new EventDelegate(() =>
        {
            WonderStatePopup.Parameter parameter = new WonderStatePopup.Parameter();
            parameter.worldId = data.WORLD_ID;
            parameter.townerId = data.TOWER_ID;

            UIManager.inst.OpenPopup("Wonder/KingdomStatePopup", parameter);
        }));
        para.tList.Add(infoBtnPara);
        if ("fighting" == data.State)
        {
            var city = DBManager.inst.DB_City.GetByUid(PlayerData.inst.uid);
            if (city.cityLocation.K != tile.Location.K)
            {
                return;
            }
            if (PlayerData.inst.allianceId == 0)
            {
                if (data.OWNER_ALLIANCE_ID != 0)
                {
                    CityCircleBtnPara attackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_attack", "kingdom_city_player_attack", new EventDelegate(() =>
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_throne_attack_need_alliance"));
                    }));
                    para.tList.Add(attackBtn);
                }
                else
                {
                    CityCircleBtnPara occupyBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_attack", "kingdom_tile_occupy", new EventDelegate(() =>
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_throne_miniwonder_need_alliance"));
                    }));
                    para.tList.Add(occupyBtn);
                }
            }
            else if (data.OWNER_ALLIANCE_ID == PlayerData.inst.allianceId || data.OWNER_ALLIANCE_ID == 0)
            {
                if (data.OWNER_ALLIANCE_ID != 0)
                {
                    CityCircleBtnPara detailBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_details", "march_troops", new EventDelegate(() =>
                    {
                        // The tower capacity loader takes both the world and tower ids before the
                        // popup opens.
                        WonderUtils.LoadWonderTowerMaxTroopCount(data.WORLD_ID, data.TOWER_ID, capacity =>
                        {
                            UI.UIManager.inst.OpenPopup("Wonder/KingdomWarMarchPopup", new KingdomWarMarchPopup.Parameter()
                            {
                                tileData = tile,
                                troopCapacity = capacity,
                            });
                        });
                    }));
                    para.tList.Add(detailBtn);
                    if (data.MyTroopId == 0)
                    {
                        CityCircleBtnPara occupyBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_rally", "id_appointed_lords", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "RallyCurTile"));
                        para.tList.Add(occupyBtn);
                        para.tList.Add(pair["allyReinforce"]);
                    }
                    else
                    {
                        CityCircleBtnPara txt5Btn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AddWonderTowerTroop"));
                        para.tList.Add(txt5Btn);
                    }
                }
                else
                {
                    para.tList.Add(pair["enemyRally"]);
                    para.tList.Add(pair["zhanlingWonder"]);
                }

                if (data.Troops != null)
                {
                    var hasTroop = data.Troops.ContainsKey(PlayerData.inst.uid);
                    if (hasTroop)
                    {
                        para.tList.Add(pair["fortresstroopcallback"]);
                    }
                }
            }
            else
            {
                para.tList.Add(pair["enemyScout"]);
                para.tList.Add(pair["enemyRally"]);
                para.tList.Add(pair["enemyAttack"]);
            }
        }
        else if ("protected" == data.State)
        {
            CityCircleBtnPara btnPara1 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_officical_position", "id_titles", new EventDelegate(() =>
            {
                Utils.ShowKingdomTitleDetail(tile.Location.K, 0);
            }));
            para.tList.Add(btnPara1);

            CityCircleBtnPara btnPara2 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_national_treasury", "id_treasury", new EventDelegate(() =>
                    {
                        WonderUtils.ShowKingdomTreasury(tile.Location.K);
                    }));
            para.tList.Add(btnPara2);

            bool isLocalKing = PVPMap.IsLocalKing(tile) || PVPMap.IsLocalTempKing(tile);
            if (isLocalKing)
            {
                CityCircleBtnPara btnPara3 = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_settings", "id_king_settings", new EventDelegate(() =>
                        {
                            UIManager.inst.OpenDlg("Wonder/KingdomSettingDlg", new WonderSettingDlg.Parameter() { kingdomId = tile.Location.K }, true, true, true);
                        }));
                para.tList.Add(btnPara3);
            }
        }
    }

    /// <summary>
    /// Builds the menu for an alliance 1v1 building. Nothing is added unless the 1v1 activity data
    /// and its signup round exist. A status button always comes first. The player's own alliance
    /// then gets troop details with either add-troops and recall or rally and reinforce; other
    /// buildings get scout, rally and attack or occupy.
    /// </summary>
    public static void CreateAVABuilding(TileData tileData, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        var activityData = ActivityManager.Instance.alliance1v1Data;
        if (activityData == null)
            return;
        if (activityData.SignupRoundData == null)
            return;
        CityCircleBtnPara infoBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_profile", "kingdom_city_player_profile", new EventDelegate(() =>
        {
            // The status popup receives the whole tile.
            UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1BuildingStatePopup", new Alliance1v1BuildingStatePopup.Parameter() { Tile = tileData });
        }));
        para.tList.Add(infoBtnPara);
        
        // Ownership is compared with userData.allianceId here rather than
        // PlayerData.inst.allianceId.
        if (tileData.AllianceID == PlayerData.inst.userData.allianceId)
        {
            CityCircleBtnPara viewBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_details", "march_troops", new EventDelegate(() =>
                {
                    // Building info is fetched on each click and stored on the tile by
                    // SetAVABuildingData before the popup reads TroopCapacity, Marchs and OwnerUID
                    // from AVABuildingData.
                    Alliance1v1MapManager.Instance.RequestBuildingInfo(tileData.Location, (data) =>
                    {
                        tileData.SetAVABuildingData(data as Hashtable);
                        UI.UIManager.inst.OpenPopup("Wonder/KingdomWarMarchPopup", new KingdomWarMarchPopup.Parameter()
                            {
                                titleKey = "id_uppercase_reinforcement_details", tileData = tileData,
                                troopCapacity = tileData.AVABuildingData.TroopCapacity, troops = tileData.AVABuildingData.Marchs,
                                marchCaptainId = tileData.AVABuildingData.OwnerUID
                            });
                    });
                }));
            para.tList.Add(viewBtn);
            // A march of the player's to this building decides between add-troops with recall and
            // rally with reinforce.
            MarchData avaMarch = Alliance1v1MapManager.Instance.GetMyMarchToAVABuildingAt(tileData.Location);
            if (avaMarch != null)
            {
                CityCircleBtnPara addBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_troop_supplement", "throne_add_troops_name", new EventDelegate(() =>
                    {
                        // The slot check runs at click time: with 3 slots used and marchSlot 3,
                        // the max-slot message shows and no request is sent.
                        if (DBManager.inst.DB_March.GetUsedMarchSlotCount(false) >= PlayerData.inst.playerCityData.marchSlot)
                        {
                            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
                            return;
                        }
                        
                        // The building info is refreshed before MarchAllocDlg opens with the
                        // avaBuildingAddTroop type.
                        Alliance1v1MapManager.Instance.RequestBuildingInfo(tileData.Location, (data) =>
                        {
                            tileData.SetAVABuildingData(data as Hashtable);
                            UIManager.inst.OpenDlg("MarchAllocDlg",
                                                                   new MarchAllocDlg.Parameter()
                                                                   {
                                                                       location = tileData.Location,
                                                                       marchType = MarchAllocDlg.MarchType.avaBuildingAddTroop
                                                                   }, true, true, true);
                        });
                        
                    }));
                para.tList.Add(addBtn);
                CityCircleBtnPara callbackBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_call_back", "march_callback", new EventDelegate(() =>
                    {
                        // Recall uses avaMarch as found when the menu opened.
                        GameEngine.Instance.marchSystem.Recall(avaMarch.marchId);
                    }));
                para.tList.Add(callbackBtn);
            }
            else
            {
                CityCircleBtnPara rallyBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_rally", "id_appointed_lords", new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "RallyCurTile"));
                para.tList.Add(rallyBtnPara);
                para.tList.Add(pair["allyReinforce"]);
            }
        }
        else
        {
            // Scout is offered only for a building that has an owner. Rally is always offered, and
            // the attack button's label reads attack for an owned building and occupy for an
            // unowned one.
            if (tileData.OwnerID > 0)
            {
                para.tList.Add(pair["enemyScout"]);
            }
            para.tList.Add(pair["enemyRally"]);
            string operationName = tileData.OwnerID > 0 ? "kingdom_city_player_attack" : "kingdom_tile_occupy";
            // Both labels call the same AttackCurTile handler.
            CityCircleBtnPara occupyBtn = new CityCircleBtnPara(AtlasType.Gui_2, "icon_kingdom_occupy", operationName, new EventDelegate((MonoBehaviour)PVPSystem.Instance.Controller, "AttackCurTile"));
            para.tList.Add(occupyBtn);
        }
    }

    /// <summary>
    /// For a tile with a positive ResourceId, monster info is requested first and the detail dialog
    /// opens only on success, receiving the reply table. No buttons are added, and a ResourceId of
    /// 0 or less does nothing.
    /// </summary>
    public static void CreateAVAMonster(TileData tile, Coordinate location, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        if (tile.ResourceId > 0)
        {
            Hashtable postData = new Hashtable();
            // The request sends the tile's K under kingdom_id along with its X and Y.
            postData.Add("kingdom_id", tile.Location.K);
            postData.Add("x", tile.Location.X);
            postData.Add("y", tile.Location.Y);
            RequestManager.inst.SendRequest("Ava:getMonsterInfo", postData, (bool ret, object data) =>
            {
                if (ret)
                {
                    UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1MonsterDetailDialog",
                               new Alliance1v1MonsterDetailDialog.Parameter()
                               {
                                   coordinate = tile.Location,
                                   ht = data as Hashtable,
                               }, true, true, true);
                }
            }, true);
        }
    }

    public static void CreateAVAMonsterLock(TileData tile, KingdomCirclePara para, Dictionary<string, CityCircleBtnPara> pair)
    {
        // A locked tile whose TileAllianceID matches the player's alliance shows a remaining-time
        // toast; any other alliance's locked tile is handled as terrain.
        if(tile.TileAllianceID == PlayerData.inst.allianceId)
        {
            // Remaining time is Modify_Time plus MONSTER_AREA_CD minus the server time, clamped at
            // 0. With Modify_Time 1000 and a cooldown of 300, time 1200 gives 100 and time 1400
            // gives 0.
            var value = tile.Modify_Time + Alliance1v1MapManager.MONSTER_AREA_CD - NetServerTime.inst.ServerTimestamp;
            value = Math.Max(value, 0);
            UIManager.inst.toast.Show(Utils.XLAT("alliance_fight_mid_monster_block_punishment", "0", value.ToString()));
        }
        else
        {
            // Falls back to CreateTerrain with the tile's own location, which plays the terrain
            // sound and applies the terrain rules, including the 1v1 area toasts.
            CreateTerrain(tile, tile.Location, para, pair);
        }
    }
}
