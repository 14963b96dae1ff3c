/*
 * Opens report popups through UIManager after a TestGame.Reset and reads their labels and
 * callbacks. In the war report the host uid 2201 is the attacker, so the "my" overviews show the
 * attacker's side. The share case fixes the server time, clears the cooldown pref and opens the
 * share popup twice, expecting the kingdom channel to reach the callback only the first time.
 */
using System.Collections;
using UI;
using UnityEngine;
using Xunit;

// The reports: a battle report opened by name on a mail record, and sharing a report
// to chat.
public class ReportsTests
{
    /// <summary>
    /// Attacker 2201 with acronym AA and one boost, defender 2202 with no acronym and two boosts;
    /// boosts named on either side are attack and defense, which gives the four rows the test
    /// expects.
    /// </summary>
    private const string WAR_REPORT =
        "{\"mail_id\":7,\"type\":1,\"subject\":\"mail_subject_pvp\",\"time\":1700000000,\"data\":{" +
        "\"winner\":\"2201\",\"k\":1,\"x\":30,\"y\":40,\"resource\":{\"food\":1500}," +
        "\"attacker\":{\"uid\":\"2201\",\"name\":\"Me\",\"acronym\":\"AA\",\"portrait\":\"1\",\"k\":1,\"x\":10,\"y\":20,\"boost\":{\"attack\":10}}," +
        "\"defender\":{\"uid\":\"2202\",\"name\":\"Foe\",\"portrait\":\"2\",\"k\":1,\"x\":30,\"y\":40,\"boost\":{\"attack\":5,\"defense\":8}}," +
        "\"attacker_troop_detail\":[{\"uid\":\"2201\",\"name\":\"Me\",\"power_lost\":50,\"troops\":[{\"id\":\"infantry_t1\",\"type\":\"infantry\",\"count\":100,\"kill\":20,\"dead\":5,\"wounded\":10,\"survived\":85}]}]," +
        "\"defender_troop_detail\":[{\"uid\":\"2202\",\"name\":\"Foe\",\"power_lost\":90,\"troops\":[{\"id\":\"cavalry_t1\",\"type\":\"cavalry\",\"count\":60,\"kill\":15,\"dead\":20,\"wounded\":0,\"survived\":40}]}]}}";

    [Fact]
    public void WarReport_OpensByNameOnTheMailAndShowsBothSides()
    {
        TestGame.Reset();
        // Matches the attacker uid, so the viewer's side is the attacker.
        PlayerData.inst.hostPlayer.SetUid(2201);
        var record = (Hashtable)Utils.Json2Object(WAR_REPORT, true);
        var popup = (WarReportPopup)UIManager.inst.OpenPopup("Report/WarReportPopup", new BaseReportPopup.Parameter { hashtable = record });

        // The viewer attacked: its side on the left, the defender's on the right.
        Assert.Equal("(AA)Me", popup.mywaroverview.nameLabel.text);
        Assert.Equal("Foe", popup.otherwaroverview.nameLabel.text);
        Assert.Equal("50", popup.mywaroverview.powerLostLabel.text);
        Assert.Equal("5", popup.mytroopoverview.deadLabel.text);
        Assert.Equal("20", popup.mytroopoverview.killLabel.text);
        Assert.Equal("40", popup.othertroopoverview.survivedLabel.text);
        // The food taken, and one boost row a side for each boost either side had.
        var rewards = (IconListComponentData)popup.ilc.data;
        // The first reward row is the localized food name and "+" plus 1500 in short form.
        Assert.Equal(new[] { Utils.XLAT("id_food"), "+" + Utils.FormatShortThousandsLong(1500) }, rewards.data[0].contents);
        // Inactive children are searched too, but only active rows are counted.
        var rows = System.Array.FindAll(popup.GetComponentsInChildren<BoostInfo>(true), r => r.gameObject.activeSelf);
        Assert.Equal(4, rows.Length);
    }

    [Fact]
    public void ShareReport_GoesToTheKingdomChannelOncePerCooldown()
    {
        TestGame.Reset();
        GameEngine engine = TestGame.IdleEngine();
        // The value the callback should receive as its channel.
        engine.ChatManager.kingdomChannelId = 77;
        NetServerTime.inst.SetServerTime(1700000000);
        // Clears the cooldown so that the first share is let through.
        PlayerPrefsEx.SetInt("share_report_to_kingdom_cd", 0);
        long sharedTo = 0;
        // sharedTo stays 0 when a share is refused.
        var param = new ShareReportPopup.Parameter { callback = (target, channel) => sharedTo = channel };

        ((ShareReportPopup)UIManager.inst.OpenPopup("Report/ShareReportPopup", param)).OnButtonShareToKingdomClicked();
        Assert.Equal(77, sharedTo);

        // Within the minute the second share is refused.
        sharedTo = 0;
        ((ShareReportPopup)UIManager.inst.OpenPopup("Report/ShareReportPopup", param)).OnButtonShareToKingdomClicked();
        Assert.Equal(0, sharedTo);
        Object.DestroyImmediate(engine.gameObject);
    }
}
