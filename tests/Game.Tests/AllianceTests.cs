/*
 * Covers alliance data and HUDs by feeding server-shaped JSON into DBManager.UpdateDatas and the
 * activity payloads' Decode methods. The tests then check the singletons' answers, HUD prefabs
 * loaded by LoadHud, chat bars and a fortress slot item. xUnit builds a new instance for every
 * test, so the constructor sets up each test. It sets the host (uid 901, alliance 77 with title 5,
 * city 2901) and a fixed server time. Afterwards, Dispose tears down any HUD still held and closes
 * every popup and dialog. Several tests undo a subscription, a registered kingdom or a decoded
 * activity in finally blocks.
 */
using System;
using System.Collections;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The alliance: decorations, the chest HUDs, the alliance war's and the alliance PvE's
// data, and the prestige callback/return HUDs.
public class AllianceTests : IDisposable
{
    /// <summary>
    /// Set by LoadHud for Dispose to tear down; a test that destroys its HUD itself sets this back
    /// to null, so Dispose does not handle it twice.
    /// </summary>
    private GameObject _hud;

    public AllianceTests()
    {
        PlayerData.inst.hostPlayer.SetUid(901);
        NetServerTime.inst.SetServerTime(1700000000);
        // The host's alliance row gives title 5, which the fortress test relies on, and city 2901,
        // for which the fortress-slot test adds a city row.
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":901,\"name\":\"Lord901\",\"alliance_id\":77,\"city_id\":2901}," +
            "\"alliance\":{\"alliance_id\":77,\"acronym\":\"ALL\",\"members\":[{\"uid\":901,\"title\":5}]}}", true), 0);
    }

    public void Dispose()
    {
        if (_hud != null)
        {
            // IElement.Dispose runs before the object is destroyed, pairing the Init call in
            // LoadHud.
            _hud.GetComponent<SimpleContainer.IElement>().Dispose();
            UnityEngine.Object.Destroy(_hud);
        }
        UIManager.inst.CloseAllPopup();
        // Dialogs are closed one at a time from the top until the top controller is no longer a
        // Dialog.
        while (UIManager.inst.GetTopController() is Dialog)
        {
            UIManager.inst.CloseDlg();
        }
        // One 0.02-second tick follows the teardown, as Unity's Object.Destroy takes effect only
        // after the current frame.
        PlayerLoop.Tick(0.02f);
    }

    private T LoadHud<T>() where T : MonoBehaviour
    {
        // The path comes from the type's name: LoadHud<PersonalChestHud>() loads
        // "Prefab/UI/Huds/PublicHudEntrance/PersonalChestHud".
        _hud = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Huds/PublicHudEntrance/" + typeof(T).Name) as GameObject);
        // T must also implement SimpleContainer.IElement, since the component is cast to it and
        // Init is called before it is returned.
        T hud = _hud.GetComponent<T>();
        ((SimpleContainer.IElement)hud).Init();
        return hud;
    }

    private static int Now
    {
        // Read from NetServerTime on every use, so offsets such as Now + 100 follow the clock the
        // constructor set.
        get { return NetServerTime.inst.ServerTimestamp; }
    }

    [Fact]
    public void Decoration_TheActiveOneComesFromTheServerRows()
    {
        // Display 3 is inactive (end 100) and display 4 active (end 5000), so 4 is current and
        // finishes at 5000.
        DBManager.inst.UpdateDatas(Utils.Json2Object(
            "{\"alliance_decoration\":[{\"display_id\":3,\"active\":0,\"end_time\":100},{\"display_id\":4,\"active\":1,\"end_time\":5000}]}", true), 0);

        Assert.False(AllianceDecorationPayload.Instance.IsDefaultDecorationActive());
        Assert.Equal(4, AllianceDecorationPayload.Instance.GetCurActiveDecorationId());
        Assert.Equal(5000, AllianceDecorationPayload.Instance.GetDecorationFinishTime(4));
        Assert.False(AllianceDecorationPayload.Instance.IsDecorationActive(3));

        // With display 4 inactive no row is active, which makes the default decoration active and
        // the current id 0.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"alliance_decoration\":[{\"display_id\":4,\"active\":0}]}", true), 0);
        Assert.True(AllianceDecorationPayload.Instance.IsDefaultDecorationActive());
        Assert.Equal(0, AllianceDecorationPayload.Instance.GetCurActiveDecorationId());
    }

    [Fact]
    public void PersonalChestHud_CountsTheChestsLeftToSendAndOpensThePersonalPage()
    {
        // Only chests 1 and 2 are the host's (uid 901) with status 0. Chest 3 has status 1 and
        // chest 4 is uid 902's, so the dot shows 2.
        DBManager.inst.UpdateDatas(Utils.Json2Object(
            "{\"user_treasure_chest\":[{\"chest_id\":1,\"uid\":901,\"status\":0},{\"chest_id\":2,\"uid\":901,\"status\":0}," +
            "{\"chest_id\":3,\"uid\":901,\"status\":1},{\"chest_id\":4,\"uid\":902,\"status\":0}]}", true), 0);
        PersonalChestHud hud = LoadHud<PersonalChestHud>();
        // true also searches inactive children, so the dot is found while hidden.
        RedDotTipItem dot = _hud.GetComponentInChildren<RedDotTipItem>(true);
        Assert.Equal(2, dot.TipCount);

        // Leaving the alliance clears the dot.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"user\":{\"uid\":901,\"alliance_id\":0}}", true), 0);
        // The user row with alliance_id 0 above drops the count to 0 though no chest row changed.
        Assert.Equal(0, dot.TipCount);

        hud.OnButtonPersonalChestClicked();
        PlayerLoop.Tick(0.02f);
        AllianceChestDialog dlg = UIManager.inst.GetDlg<AllianceChestDialog>("AllianceChest/AllianceChestDialog");
        Assert.NotNull(dlg);
        Assert.Equal(AllianceChestDialog.Page.PersonalChest, dlg.CurrentPage);
    }

    [Fact]
    public void AllianceChestHud_ShowsTheTreasuryCount()
    {
        LoadHud<AllianceChestHud>();
        RedDotTipItem dot = _hud.GetComponentInChildren<RedDotTipItem>(true);
        // This count comes from AllianceTreasuryCountManager, not data rows; 3 must both show and
        // activate the dot.
        AllianceTreasuryCountManager.Instance.SetUnopendChestCount(3);
        Assert.Equal(3, dot.TipCount);
        Assert.True(dot.gameObject.activeSelf);
    }

    [Fact]
    public void AllianceWarBriefHud_ShowsOnlyForAnAllianceInTheWar()
    {
        GameEngine engine = TestGame.IdleEngine(); // the HUD follows the game mode
        AllianceWarBriefHud hud = LoadHud<AllianceWarBriefHud>();
        GameObject root = _hud.transform.Find("_root").gameObject;
        // A war that began 10 seconds ago and ends in 100, with no steps; the doubled braces are
        // string.Format's escape for the JSON's own.
        Hashtable activity = (Hashtable)Utils.Json2Object(string.Format(
            "{{\"alliance_war\":{{\"start_time\":{0},\"end_time\":{1},\"fight_start_time\":{0},\"fight_end_time\":{1},\"steps\":[]}}}}", Now - 10, Now + 100), true);
        ActivityManager.Instance.Decode(activity);
        // Without the host's ac_alliance_id, the running war alone leaves the HUD's _root hidden.
        Assert.False(root.activeSelf);

        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"user\":{\"uid\":901,\"ac_alliance_id\":77}}", true), 0);
        // The same activity is decoded again after ac_alliance_id 77 arrives.
        ActivityManager.Instance.Decode(activity);

        Assert.True(root.activeSelf);
        // The label shows the 100 seconds left until end_time, formatted by Utils.FormatTime.
        Assert.Equal(Utils.FormatTime(100, true, true, true), _hud.transform.Find("_labelLeftTime").GetComponent<UILabel>().text);
        // The HUD is torn down here and _hud cleared, so Dispose skips it; the idle engine goes at
        // once with DestroyImmediate.
        hud.Dispose();
        UnityEngine.Object.Destroy(_hud);
        _hud = null;
        UnityEngine.Object.DestroyImmediate(engine.gameObject);
    }

    [Fact]
    public void AllianceWar_StepsSplitTheFightIntoOpenAndPausedTimes()
    {
        // Relative to Now, the war spans -1000 to +1000 and fighting starts at -500. Its two steps
        // run from -500 to -100 and from +200 to +1000.
        Hashtable war = (Hashtable)Utils.Json2Object(string.Format(
            "{{\"start_time\":{0},\"end_time\":{1},\"fight_start_time\":{2},\"fight_end_time\":{1}," +
            "\"steps\":[{{\"start_time\":{2},\"end_time\":{3}}},{{\"start_time\":{4},\"end_time\":{1}}}]}}",
            Now - 1000, Now + 1000, Now - 500, Now - 100, Now + 200), true);
        ActivityManager.Instance.allianceWar.Decode(war);

        AllianceWarActivityData data = ActivityManager.Instance.allianceWar;
        Assert.True(data.IsDevicedToMultiSteps);
        // Now lies between the first step's end (-100) and the second's start (+200), so the war
        // is Paused. The current step is the coming one, numbered 2, and final since there are
        // two.
        Assert.Equal(AllianceWarActivityData.AllianceWarState.Paused, data.GetAllianceWarState());
        Assert.Equal(2, data.CurrentStepData.Step);
        Assert.True(data.CurrentStepData.IsFinalStep);
    }

    [Fact]
    public void AlliancePve_AnOlderInvasionIsIgnoredAndDefendersAreCounted()
    {
        // Ten above the current id, so the invasion is newer than whatever an earlier test left.
        long id = ActivityManager.Instance.alliancePveData.InvasionID + 10;
        // Castle 2 lists users 901 and 903, giving that fortress a count of 2.
        ActivityManager.Instance.alliancePveData.Decode((Hashtable)Utils.Json2Object(
            "{\"invasion\":{\"id\":" + id + ",\"groupId\":58500001,\"castleUsers\":{\"2\":{\"901\":1,\"903\":1}}}}", true));
        Assert.Equal(2, DemonInvasionManager.Instance.GetUserAccountInFortress(2));
        Assert.True(DemonInvasionManager.Instance.IsUserInFortress(903, 2));

        // An older id (id - 1) with an empty castle 2 must change nothing: the id and the count of
        // 2 stay.
        ActivityManager.Instance.alliancePveData.Decode((Hashtable)Utils.Json2Object(
            "{\"invasion\":{\"id\":" + (id - 1) + ",\"castleUsers\":{\"2\":{}}}}", true));
        Assert.Equal(id, ActivityManager.Instance.alliancePveData.InvasionID);
        Assert.Equal(2, DemonInvasionManager.Instance.GetUserAccountInFortress(2));
    }

    [Fact]
    public void AlliancePve_TheActivityCenterListsTheInvasionWhileItRuns()
    {
        // Shown 200 seconds ago, started 100 ago, ending in 100: running now.
        ActivityManager.Instance.alliancePveData.Decode((Hashtable)Utils.Json2Object(
            "{\"activity\":{\"showTime\":" + (Now - 200) + ",\"startTime\":" + (Now - 100) + ",\"endTime\":" + (Now + 100) + "}}", true));
        try
        {
            ActivityBaseUIData row = CalendarMainDlg.GetActivityUIDatas().Find(d => d is AlliancePveActivityUIData);
            Assert.NotNull(row);
            Assert.Equal(Now + 100, row.EndTime);
        }
        finally
        {
            // Decoding an empty activity in finally keeps this invasion out of later tests even
            // when an assert fails.
            ActivityManager.Instance.alliancePveData.Decode((Hashtable)Utils.Json2Object("{\"activity\":{}}", true));
        }
    }

    [Fact]
    public void PrestigeHuds_OnlyTheReturningPlayerSeesTheReturnButton()
    {
        // user_type 2 within a running window marks the host as the returning player; return_icon
        // names the HUD's sprite.
        GloryCallbackActivityPayload.Instance.Decode((Hashtable)Utils.Json2Object(string.Format(
            "{{\"start_time\":{0},\"end_time\":{1},\"user_type\":2,\"return_icon\":\"icon_return\"}}", Now - 10, Now + 100), true));
        LoadHud<PrestigeReturnHud>();
        Assert.True(_hud.activeSelf);
        Assert.Equal("icon_return", _hud.GetComponentInChildren<UISprite>(true).spriteName);

        // A decode with user_type 1 alone must hide the same HUD object.
        GloryCallbackActivityPayload.Instance.Decode((Hashtable)Utils.Json2Object("{\"user_type\":1}", true));
        Assert.False(_hud.activeSelf);
    }

    [Fact]
    public void Fortress_RowsFindTheFortressByPlaceAndItsGarrisonAmongTheMarches()
    {
        DB.AllianceFortressData removed = null;
        System.Action<DB.AllianceFortressData> onRemoved = data => removed = data;
        DBManager.inst.DB_AllianceFortress.onDataRemoved += onRemoved;
        try
        {
            // Fortress 31 defends kingdom 1 at (40, 50). March 801 is reinforcing that tile, and
            // 802 is a reinforcement moving back from it. March 803 attacks (41, 50).
            DBManager.inst.UpdateDatas(Utils.Json2Object(
                "{\"alliance_fortress\":[{\"fortress_id\":31,\"alliance_id\":77,\"config_id\":5,\"state\":\"defending\",\"k\":1,\"x\":40,\"y\":50}]," +
                "\"march\":[{\"march_id\":801,\"uid\":901,\"user_name\":\"Lord901\",\"type\":\"reinforce\",\"state\":\"reinforcing\",\"target\":{\"k\":1,\"x\":40,\"y\":50}}," +
                "{\"march_id\":802,\"uid\":902,\"type\":\"reinforce\",\"state\":\"MOVING_BACK\",\"target\":{\"k\":1,\"x\":40,\"y\":50}}," +
                "{\"march_id\":803,\"uid\":903,\"type\":\"attack\",\"state\":\"marching\",\"target\":{\"k\":1,\"x\":41,\"y\":50}}]}", true), 0);

            DB.AllianceFortressData fortress = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(new Coordinate(1, 40, 50));
            Assert.Equal(31, fortress.fortressId);
            Assert.True(fortress.IsComplete);
            // Only march 801 counts: 802 is heading back and 803 targets another tile.
            Assert.Equal(new System.Collections.Generic.List<long> { 801 }, AllianceBuildUtils.GetSlotData(fortress));
            Assert.True(AllianceBuildUtils.HasRightToDemolish());

            // A row with removed true deletes fortress 31; the handler must get the very object
            // found before, and the coordinate then finds none.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"alliance_fortress\":[{\"fortress_id\":31,\"removed\":true}]}", true), 0);
            Assert.Same(fortress, removed);
            Assert.Null(DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(new Coordinate(1, 40, 50)));
        }
        finally
        {
            // Unsubscribed in finally, since the DB table outlives this test instance.
            DBManager.inst.DB_AllianceFortress.onDataRemoved -= onRemoved;
        }
    }

    /// <summary>
    /// Reads a field of any visibility on target's runtime type, such as a chat bar's private
    /// panel; a wrong name makes GetField return null and GetValue throw.
    /// </summary>
    private static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    private static Chat.ChatMessage Message(string json)
    {
        var message = new Chat.ChatMessage();
        message.Decode(Utils.Json2Object(json, true));
        return message;
    }

    [Fact]
    public void ChatBar_ShowsAnotherPlayersMessageWithALinkOnItsCoordinate()
    {
        var go = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Chat/ChatBar") as GameObject);
        try
        {
            ChatBar bar = go.GetComponent<ChatBar>();
            // Uid 902 is not the host, so the bar uses the others' side; the message is 90 seconds
            // old.
            bar.SetInfo(Message("{\"uid\":902,\"name\":\"Ann\",\"alliance_tag\":\"ALL\",\"vip_level\":3," +
                "\"text\":\"meet at K:1 X:20 Y:30\",\"time\":" + (Now - 90) + "}"));

            object panel = Field<object>(bar, "panel");
            Assert.True(Field<Transform>(panel, "OthersContainer").gameObject.activeSelf);
            Assert.False(Field<Transform>(panel, "SenderContainer").gameObject.activeSelf);
            // The name is prefixed with the alliance tag in parentheses, and the VIP label reads
            // "VIP" plus level 3.
            Assert.Equal("(ALL)Ann", Field<UILabel>(panel, "Other_userName").text);
            Assert.Equal("VIP3", Field<UILabel>(panel, "Other_VIP_Level").text);
            UILabel text = Field<UILabel>(panel, "Other_msg");
            Assert.Equal("meet at K:1 X:20 Y:30", text.text);
            // The coordinate in the text gets a child object named after it.
            Assert.NotNull(text.transform.Find("K:1 X:20 Y:30"));
            Assert.NotEqual(Utils.XLAT("chat_time_less_than_min"), Field<UILabel>(panel, "Other_time").text);
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    [Fact]
    public void ChatBar_ALinkOfAKindTheClientDoesNotKnowShowsTheOldVersionNotice()
    {
        // A trace type is matched by name; no trace gives Empty, and "99", a name the enum lacks,
        // gives NoDefined.
        Assert.Equal(Chat.ChatTraceData.TraceType.Bookmark, Message("{\"trace\":{\"type\":\"Bookmark\",\"k\":1}}").traceData.type);
        Assert.Equal(Chat.ChatTraceData.TraceType.Empty, Message("{\"text\":\"hi\"}").traceData.type);
        Assert.Equal(Chat.ChatTraceData.TraceType.NoDefined, Message("{\"trace\":{\"type\":\"99\"}}").traceData.type);

        var go = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Chat/ChatBar") as GameObject);
        try
        {
            ChatBar bar = go.GetComponent<ChatBar>();
            // A "GuildParade" trace is expected to show the old-version notice in place of the
            // text.
            bar.SetInfo(Message("{\"uid\":902,\"text\":\"new thing\",\"trace\":{\"type\":\"GuildParade\"}}"));
            object panel = Field<object>(bar, "panel");
            Assert.Equal(Utils.XLAT("old_version_cannot_do_this_description"), Field<UILabel>(panel, "Other_msg").text);
            // only plain texts can be translated
            Assert.False(Field<UIButton>(panel, "BT_translate").gameObject.activeSelf);
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    [Fact]
    public void ChatContactBar_ShowsTheUnreadMessagesOfTheContactsChannel()
    {
        GameEngine engine = TestGame.IdleEngine();
        var go = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Chat/ChatContactBar") as GameObject);
        try
        {
            // Ann (uid 902) uses channel 5502, the channel of the unread counts and messages
            // below.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"user\":{\"uid\":902,\"name\":\"Ann\",\"channel_id\":5502}}", true), 0);
            // Starts at 2 unread on channel 5502; the two dispatches below bring it to 3.
            engine.ChatManager.Decode(Utils.Json2Object("{\"kingdom_channel_id\":1,\"alliance_channel_id\":2,\"unread\":{\"5502\":2}}", true) as Hashtable);
            engine.ChatManager.Init();
            // a message pushed on her channel adds one; the player's own doesn't
            MessageHub.inst.GetPortByAction("chat_message").Dispatch(Utils.Json2Object("{\"channel_id\":5502,\"uid\":902,\"text\":\"hi\"}", true));
            MessageHub.inst.GetPortByAction("chat_message").Dispatch(Utils.Json2Object("{\"channel_id\":5502,\"uid\":901,\"text\":\"hello\"}", true));

            ChatContactBar bar = go.GetComponent<ChatContactBar>();
            bar.Setup(902, true);
            object panel = Field<object>(bar, "panel");
            Assert.Equal("3", Field<UILabel>(panel, "unreadMsgCount").text);
            Assert.True(Field<Transform>(panel, "unreadMsgContainer").gameObject.activeSelf);
            // The list holds only 5501, neither Ann's uid nor her channel, so she shows offline.
            bar.UpdateOnlineStatus(new System.Collections.Generic.List<long> { 5501 });
            Assert.False(bar.isOnline);
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
            UnityEngine.Object.DestroyImmediate(engine.gameObject);
        }
    }

    [Fact]
    public void FortressEmptySlot_JoinOpensTheReinforceMarchOnTheSelectedTile()
    {
        var go = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Alliance/AllianceFortressEmptySlotItem") as GameObject);
        try
        {
            // A city row for 2901, the host's city_id from the constructor, owned by uid 901.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"city\":{\"city_id\":2901,\"uid\":901}}", true), 0);
            // the fortress tile of kingdom 1, selected on the map
            PVPMapData.MapData.ActiveKingdoms[1] = new ActiveKingdom(1, 0);
            // Kingdom 1 is registered in ActiveKingdoms first, then the fortress tile is selected
            // before Join.
            PVPSystem.Instance.Controller.SelectTile(new Coordinate(1, 40, 50));
            go.GetComponent<AllianceFortressEmptySlotItem>().Join();

            var dlg = UIManager.inst.GetTopController() as MarchAllocDlg;
            Assert.NotNull(dlg);
            // The dialog's private _param must carry the selected tile and the fortress-reinforce
            // march type.
            var param = Field<MarchAllocDlg.Parameter>(dlg, "_param");
            Assert.Equal(new Coordinate(1, 40, 50), param.location);
            Assert.Equal(MarchAllocDlg.MarchType.fortressReinforce, param.marchType);
        }
        finally
        {
            // Clears the selection and the kingdom registered for this test, even when an assert
            // fails.
            PVPSystem.Instance.Controller.CloseCircle();
            PVPMapData.MapData.ActiveKingdoms.Remove(1);
            UnityEngine.Object.Destroy(go);
        }
    }
}
