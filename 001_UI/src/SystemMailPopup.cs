/*
 * Fills a system mail popup with the mail body, reward icons and the reward's remaining collection
 * time. OnShow uses the message's own reward items when it has any, otherwise the base class's
 * collected rewards. It then refreshes the time label each second through Oscillator until OnHide
 * unsubscribes.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// A mail from the game: its body, its reward items (the message's reward, else the attachment)
/// and how long the reward can still be collected, refreshed each second.
/// </summary>
public class SystemMailPopup : BaseReportPopup
{
    public UILabel content;
    public UILabel receiveTimeLabel;
    public RewardItemComponent ric;

    protected SystemMessage.SystemMessage systemMessage;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Returning here skips the subscription; OnHide's removal of an unadded handler then does
        // nothing.
        if (param == null)
            return;
        systemMessage = param.mail as SystemMessage.SystemMessage;
        content.text = maildata.GetBodyString();
        IconListComponentData rewards = AnalyzeCollectedRewards();
        if (systemMessage != null && systemMessage.reward != null && systemMessage.reward.items != null)
        {
            var icons = new List<IconData>();
            foreach (var item in systemMessage.reward.items)
            {
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(item.internalID);
                // An item missing from the item table still shows, with no image and its internal
                // id as its name.
                var icon = new IconData(info != null ? info.ImagePath : null, new string[] { info != null ? info.LocName : item.internalID.ToString(), "x" + item.amount });
                icon.Data = item.internalID;
                icons.Add(icon);
            }
            rewards = new IconListComponentData(icons);
        }
        ric.FeedData(rewards);
        UpdateReceiveTime();
        // Must stay paired with the removal in OnHide, or the hidden popup keeps updating every
        // second.
        Oscillator.Instance.secondEvent += OnSecond;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        UpdateReceiveTime();
    }

    public virtual void UpdateReceiveTime()
    {
        if (systemMessage == null)
            return;
        // The label is blank once no time is left; for example, expiration 1000 at server time
        // 1000 gives 0.
        receiveTimeLabel.text = systemMessage.AttachmentExpirationLeftTime > 0
            ? Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(systemMessage.AttachmentExpirationLeftTime)
            : string.Empty;
    }
}
