/*
 * System mail view for an account move. It replaces the mail's reward with the configured
 * migration rewards and enables the start button based on the attachment's remaining time. OnShow
 * builds the reward list before calling the base OnShow, so the base popup displays these items.
 * OnAccountMoveStart asks AccountMovePayload for a migration code, and that request copies the
 * code to the clipboard itself.
 */
using SystemMessage;
using System.Collections.Generic;
using I2.Loc;
using Metis.Unibiller.MiniJSON;
using UnityEngine;

public class AccountMoveMailPopup : SystemMailPopup
{
    [SerializeField]
    private UIButton _buttonStartMove;

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        PackageMigrateRewardsInfo rewardInfo = AccountMovePayload.Instance.GetAccountMigrateRewardInfo();
        List<ItemReward> rewardList = new List<ItemReward>();
        if (rewardInfo != null && rewardInfo.Rewards != null)
        {
            foreach (var item in rewardInfo.Rewards.rewards)
            {
                long itemId = 0;
                // Reward keys are item ids stored as strings. A key that does not parse leaves
                // itemId at 0.
                long.TryParse(item.Key, out itemId);

                ItemReward reward = new ItemReward();
                reward.internalID = itemId;
                reward.amount = item.Value;

                rewardList.Add(reward);
            }
        }
        BaseReportPopup.Parameter param = orgParam as BaseReportPopup.Parameter;
        if (param != null)
        {
            // The mail's reward is overwritten, then the mail is written back to param so
            // base.OnShow shows the replaced rewards.
            this.systemMessage = param.mail as SystemMessage.SystemMessage;
            this.systemMessage.reward = new Reward();
            this.systemMessage.reward.items = rewardList;
            param.mail = this.systemMessage;
        }
        base.OnShow(param);
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnAccountMoveStart()
    {
        AccountMovePayload.Instance.SyncAccountMigrateCode((ret, data) =>
        {
            if (ret)
            {

            }
        });
    }

    public override void UpdateReceiveTime()
    {
        if (null == systemMessage)
        {
            return;
        }
        // Positive remaining time shows the countdown and enables the start button. Zero or less
        // shows the expired text and disables the button.
        if (systemMessage.AttachmentExpirationLeftTime > 0)
        {
            receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(systemMessage.AttachmentExpirationLeftTime);
            _buttonStartMove.isEnabled = true;
            // Above 5184000 seconds left, the countdown text is blanked while the button stays
            // enabled.
            if (systemMessage.AttachmentExpirationLeftTime > 5184000)
            {
                receiveTimeLabel.text = string.Empty;
            }
        }
        else
        {
            receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
            _buttonStartMove.isEnabled = false;
        }
    }
}
