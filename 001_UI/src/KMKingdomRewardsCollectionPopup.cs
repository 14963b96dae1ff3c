/*
 * Opens the kingdom rewards popup: it looks up the player's quest reward, shows it with the score
 * before the gain, and plays the count from that score up to the current one. For example,
 * curScore 1200 with score 200 counts from 1000 to 1200. The popup closes itself when the
 * animation's callback fires, and closing disposes the view.
 */
using DB;
using UI;
using Object = UnityEngine.Object;

public class KMKingdomRewardsCollectionPopup : Popup
{
    public KMKingdomRewardsCollectionMainView mainView;

    public class OpenParameter : Popup.PopupParameter
    {
        public long score;
        public long curScore;
        public long curLevel;
    }

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        NGUITools.SetActive(gameObject, true);

        OpenParameter param = orgParam as OpenParameter;

        UserKingdomQuestData data = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
        KDActivityTaskRewardsInfo rewardInfo = ConfigManager.inst.DB_KDActivityTaskRewards.GetData(data.RewardID);
        var rewards = rewardInfo.Rewards.GetRewards();

        mainView.SetData(rewards, param.curLevel, param.curScore - param.score);
        mainView.animation.PlayeAnimation(param.curScore - param.score, param.curScore, OnAnimationEnd);

        base.OnOpen(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        mainView.Dispose();
        base.OnClose(orgParam);
    }

    public void OnAnimationEnd()
    {
        OnClickCloseBtn();
    }
}
