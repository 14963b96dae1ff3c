/*
 * Exercises the account dialog, the account-switch, force-back and help-settings popups and the
 * account-move mail popup. Each is opened through UIManager, and the test then reads its fields or
 * calls its click handlers directly. Four tests run inside a TestGame.Session using block. The
 * mail test instead starts from TestGame.Reset, fixes the server clock, replaces the
 * migrate-rewards table and calls TestGame.FreshConfig at its end. Localized texts are compared
 * with ScriptLocalization.Get or Utils.XLAT of the same key, so the checks hold whatever language
 * is loaded.
 */
using System;
using UI;
using UnityEngine;
using Xunit;

// The account screens and settings popups.
public class AccountTests
{
    [Fact]
    public void AccountDialog_ShowsThePlayerAndEachServiceUnbound()
    {
        using (new TestGame.Session())
        {
            UIManager.inst.OpenDlg("Account/AccountDialog");
            AccountDialog dlg = UIManager.inst.GetDlg<AccountDialog>("Account/AccountDialog");
            Assert.NotNull(dlg);
            // The login's user and city: Lord1001, kingdom 1, stronghold level 1.
            Assert.Equal("Lord1001", dlg.m_PlayerName.text);
            // Only the end of the level label is compared, so any text before the number does not
            // matter.
            Assert.EndsWith(" 1", dlg.m_CityLevel.text);
            // A device without accounts: every offered service reads not bound.
            AccountBindInfoRenderer[] rows = dlg.m_BindingGrid.GetComponentsInChildren<AccountBindInfoRenderer>(false);
            // An empty grid would let Assert.All pass with nothing checked, so the rows must exist
            // first.
            Assert.NotEmpty(rows);
            Assert.All(rows, r => Assert.Equal(I2.Loc.ScriptLocalization.Get("account_not_bound_status"), r.m_AccountLabel.text));
            // Checks the account manager itself for the Facebook service, not only the rows'
            // labels.
            Assert.False(AccountManager.Instance.IsBind(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook));
        }
    }

    [Fact]
    public void AccountSwitch_AnUnboundPlayerMustConfirmTwiceAndNoOneSignsIn()
    {
        using (new TestGame.Session())
        {
            AccountSwitchPopup popup = (AccountSwitchPopup)UIManager.inst.OpenPopup("Account/AccountSwitchPopup", null);
            // The two warnings below belong to the unbound path, so the player must start unbound.
            Assert.True(AccountManager.Instance.IsNotBindAccount);
            popup.OnFB();
            ChooseConfirmationBox first = (ChooseConfirmationBox)UIManager.inst.GetPopup("ChooseConfirmationBox");
            Assert.NotNull(first);
            Assert.Equal(I2.Loc.ScriptLocalization.Get("account_warning_not_bound_switch_description"), first.contentLabel.text);
            // Confirming is expected to leave a second ChooseConfirmationBox under the same name,
            // now with the reset warning, so GetPopup is asked again rather than reusing first.
            first.OnConfirmClick();
            ChooseConfirmationBox second = (ChooseConfirmationBox)UIManager.inst.GetPopup("ChooseConfirmationBox");
            Assert.Equal(I2.Loc.ScriptLocalization.Get("account_warning_not_bound_reset_description"), second.contentLabel.text);
            second.OnConfirmClick();
            // The sign-in service stand-in has no user: still the same guest.
            Assert.True(AccountManager.Instance.IsNotBindAccount);
        }
    }

    [Fact]
    public void ForceBack_SendsCityReplaceAndClosesOnTheReply()
    {
        using (new TestGame.Session())
        {
            ForceBackPopup popup = (ForceBackPopup)UIManager.inst.OpenPopup("ForceBackPopup", null);
            Assert.True(ForceBackPopup.IsRunning);
            popup.OnOkayPressed();
            // The reply is handled only as the game loop runs, so the loop is pumped until the
            // static flag clears.
            ActivitiesTests.RunUntil(() => !ForceBackPopup.IsRunning);
            Assert.False(ForceBackPopup.IsRunning);
        }
    }

    [Fact]
    public void HelpSettings_ContactingSupportClearsTheNewMessageTip()
    {
        using (new TestGame.Session())
        {
            // The new-message notice comes before the popup opens, so the tip must be on from the
            // popup's opening state.
            AIhelpService.Instance.OnNewMessage();
            GameHelpSettingPopup popup = (GameHelpSettingPopup)UIManager.inst.OpenPopup("GameHelpSettingPopup", null);
            Assert.True(popup.m_rootNewMessageTip.activeSelf);
            popup.OnContactServiceBtnClicked();
            Assert.False(popup.m_rootNewMessageTip.activeSelf);
        }
    }

    [Fact]
    public void AccountMoveMail_ListsTheMoveRewardsAndAllowsTheMoveOnlyBeforeExpiry()
    {
        TestGame.Reset();
        // With the clock at 1700000000, the mail's attachment_expiration of 1700003600 is 3600
        // seconds ahead, so the move is still allowed.
        NetServerTime.inst.SetServerTime(1700000000);
        // One reward row, item 5001 with count 3, which the popup's first reward entry shows as
        // "x3".
        ConfigManager.inst.DB_PackageMigrateRewards.BuildDB(Utils.Json2Object("{\"1\":{\"id\":\"package_migrate_reward\",\"Rewards\":{\"5001\":3}}}", true));
        var mail = new SystemMessage.SystemMessage();
        mail.ApplyData((System.Collections.Hashtable)Utils.Json2Object("{\"mail_id\":61,\"category\":2,\"attachment_expiration\":1700003600}", true));
        var popup = (AccountMoveMailPopup)UIManager.inst.OpenPopup("Report/AccountMoveMailPopup", new BaseReportPopup.Parameter { mail = mail });
        var rewards = (IconListComponentData)popup.ric.data;
        Assert.Equal("x3", rewards.data[0].contents[1]);
        // The start-move button is a private field, read by reflection.
        var move = (UIButton)typeof(AccountMoveMailPopup).GetField("_buttonStartMove", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(popup);
        Assert.True(move.isEnabled);

        // 1699999999 is one second before the server clock, so the attachment is now expired.
        mail.attachmentExpiration = 1699999999;
        // UpdateReceiveTime re-reads the expiration; it must disable the button and show the
        // expired text.
        popup.UpdateReceiveTime();
        Assert.False(move.isEnabled);
        Assert.Equal(Utils.XLAT("mail_notice_reward_expired"), popup.receiveTimeLabel.text);
        TestGame.FreshConfig();
    }
}
