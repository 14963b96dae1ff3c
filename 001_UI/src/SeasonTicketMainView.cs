/*
 * Renders the season ticket dialog's header and its two tab panels. The header overload of SetData
 * sets the red dots, chest and key counts, the level and exp bar and the floating rewards, and on
 * first use hooks a per-second countdown. The other two overloads swap between the reward and
 * challenge panels and toggle the claim-all button. UpdateTreasureAndKey is also called alone when
 * item counts change. Dispose unhooks the countdown and disposes the child views and the
 * animation.
 */
using System;
using UnityEngine;
using DB;
using System.Collections.Generic;

public class SeasonTicketMainView : MonoBehaviour
{
    public UIButtonBar tab;
    public UILabel timeLabel;
    public UILabel lvlLabel;
    public UISlider expProgress;
    public UILabel expProgressLbl;
    public SeasonTicketFloatingRewardView floatingRewardView;
    public UILabel treasureDescLabel;
    public UILabel treasureAmountLabel;
    public UILabel chestItemNameLabel;
    public UITexture chestItemIcon;
    public UITexture chestBgIcon;
    public UITexture treasureKeyTexture;
    public UILabel treasureKeyAmountLabel;
    public GameObject treasureKeyComposeRed;
    public GameObject rewardTabRed;
    public GameObject challengeTabRed;
    public SeasonTicketRewardView rewardView;
    public SeasonTicketChallengeView challengeView;
    /// <summary>
    /// Claim-all button whose visibility each tab overload sets for its own tab.
    /// </summary>
    public GameObject allClameObj;
    public UIGrid grid;
    public SeasonTicketTutorial tutorialView;
    public SeasonTicketAnimation animation;

    private SeasonTicketActivityInfo _activityInfo;
    /// <summary>
    /// Guards Init so the countdown is hooked only once for this view.
    /// </summary>
    private bool _init;

    /// <summary>
    /// Removing the handler before adding it prevents a double subscription. The call with -1 fills
    /// the time label at once instead of waiting a second, and the argument is not read.
    /// </summary>
    private void Init()
    {
        if (!_init)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
            Oscillator.Instance.secondEvent += OnSecondEvent;
            OnSecondEvent(-1);
            _init = true;
        }
    }

    public void SetData(SeasonTicketActivityInfo activityInfo, HonorPassSeasonInfo seasonInfo, bool haveCanReward, bool haveComplete)
    {
        // Assigned before Init because Init's immediate OnSecondEvent call reads the activity
        // state.
        _activityInfo = activityInfo;
        Init();
        NGUITools.SetActive(rewardTabRed, haveCanReward);
        // In the Show state the challenge red dot stays hidden even when quests are complete.
        NGUITools.SetActive(challengeTabRed, _activityInfo.statue != SeasonTicketActivityInfo.Statue.Show && haveComplete);
        UpdateTreasureAndKey(seasonInfo);
        RefreshExp(seasonInfo);
        floatingRewardView.SetData();
    }

    /// <summary>
    /// Shows the chest and key counts, and builds their icons when config has them. It plays the
    /// treasure animation from both counts and shows the compose red dot when a key can be composed
    /// from chips.
    /// </summary>
    public void UpdateTreasureAndKey(HonorPassSeasonInfo seasonInfo)
    {
        var treasureCount = ItemBag.Instance.GetItemCount(seasonInfo.bonusIitemInternalId);
        var item = ConfigManager.inst.DB_Items.GetItem(seasonInfo.bonusIitemInternalId);
        if (item != null)
        {
            BuilderFactory.Instance.Build(chestItemIcon, item.ImagePath, null, true, true, true, string.Empty);
            chestItemNameLabel.text = item.LocName;
        }
        treasureAmountLabel.text = "x" + treasureCount;

        var treasureKeyCount = ItemBag.Instance.GetItemCount("item_honor_pass_chest_treasure_key_1");
        item = ConfigManager.inst.DB_Items.GetItem("item_honor_pass_chest_treasure_key_1");
        if (item != null)
        {
            BuilderFactory.Instance.Build(treasureKeyTexture, item.ImagePath, null, true, true, true, string.Empty);
        }
        treasureKeyAmountLabel.text = "x" + treasureKeyCount;
        animation.PlayTreasureAnimator(treasureCount, treasureKeyCount);
        NGUITools.SetActive(treasureKeyComposeRed, RequireResourceManager.Instance.CanCompose("item_chip_honor_pass_chest_treasure_key", -1));
        BuilderFactory.Instance.Build(chestBgIcon, seasonInfo.BonusBg, null, true, true, true, string.Empty);
    }

    public void SetData(SeasonTicketActivityInfo activityInfo, Dictionary<long, List<HonorPassMainInfo>> seasonRewardLevelDic, DB.UserSeasonTicketData userSeasonTicketData, Action<HonorPassMainInfo> onClickRewardItem)
    {
        NGUITools.SetActive(challengeView.gameObject, false);
        NGUITools.SetActive(rewardView.gameObject, true);
        rewardView.SetData(activityInfo, seasonRewardLevelDic, userSeasonTicketData, onClickRewardItem);
        // Shown on the reward tab only when some reward can be claimed.
        NGUITools.SetActive(allClameObj, SeasonTicketManager.Instance.HaveCanReward(seasonRewardLevelDic, userSeasonTicketData));
        grid.Reposition();
    }

    public void SetData(bool isShow, DB.UserSeasonTicketData userSeasonTicketData, List<HonorPassChallengeInfo> seasonChallengeInfoList, DB.UserSeasonTicketQuestDB qeustDB, Action<HonorPassChallengeInfo, DB.UserSeasonTicketQuestData, Transform> onClickGetBtn)
    {
        NGUITools.SetActive(challengeView.gameObject, true);
        NGUITools.SetActive(rewardView.gameObject, false);
        challengeView.SetData(isShow, userSeasonTicketData, seasonChallengeInfoList, qeustDB, onClickGetBtn);
        // Shown on the challenge tab only outside the Show state and when some quest is complete.
        NGUITools.SetActive(allClameObj, !isShow && SeasonTicketManager.Instance.HaveComplete());
        grid.Reposition();
    }

    /// <summary>
    /// Shows progress within the first level whose cumulative totalExp exceeds the player's exp.
    /// For example, totals [100, 250, 450] with exp 300 select index 2: the previous total is 250,
    /// the level needs 200 and 50 is held, giving a bar of 0.25 and a label of "50/200" plus the
    /// bonus text. If exp reaches the last total, the bar stays full and only the bonus text shows.
    /// </summary>
    private void RefreshExp(HonorPassSeasonInfo seasonInfo)
    {
        var activityId = _activityInfo.seasonId;
        var myData = DB.DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(_activityInfo.id);
        if (null == myData) return;
        lvlLabel.text = myData.level.ToString();
        var seasonLevelConfigList = ConfigManager.inst.DB_HonorPassLevel.GetLevelInfosByGroupId(seasonInfo.levelGroupId);
        // The exp rate minus 1 is the bonus share, so a rate of 1.25 shows 25%; the int cast drops
        // any fraction.
        var extraProgress = myData.GetCurSeasonGroupExpRate()-1;
        var extraProgressPragma = (int)(extraProgress * 100);
        var str = Utils.XLAT("event_season_pass_challenge_exp_bonus", 0, string.Format("{0}%", extraProgressPragma));
        expProgress.value = 1;
        expProgressLbl.text = str;
        for (int i = 0; i < seasonLevelConfigList.Length; i++)
        {
            if (myData.exp < seasonLevelConfigList[i].totalExp)
            {
                var lastLevelTotalExp = (i - 1) >= 0 ? seasonLevelConfigList[i - 1].totalExp : 0; // 上一等级的总经验
                var currentLevelTotalExp = seasonLevelConfigList[i].totalExp; // 当前等级的总经验
                var currentLevelNeedExp = currentLevelTotalExp - lastLevelTotalExp; // 当前等级需要的经验
                var currentLevelHaveExp = myData.exp - lastLevelTotalExp; // 当前等级已经拥有的经验
                var currentProgress = (float)currentLevelHaveExp / currentLevelNeedExp;
                expProgress.value = currentProgress;
                expProgressLbl.text = string.Format("{0}/{1} {2}", currentLevelHaveExp, currentLevelNeedExp, str);
                break;
            }
        }
    }

    /// <summary>
    /// In the Open state it counts down to showTime, and in the Show state it shows the settlement
    /// text plus the time to endTime. Other states leave the label as it was.
    /// </summary>
    private void OnSecondEvent(int serverTimestamp)
    {
        switch (_activityInfo.statue)
        {
            case SeasonTicketActivityInfo.Statue.Open:
                timeLabel.text = Utils.XLAT("event_season_pass_challenge_time_remaining", 0, Utils.FormatTime(_activityInfo.showTime - NetServerTime.inst.ServerTimestamp, true, false, true));
                break;
            case SeasonTicketActivityInfo.Statue.Show:
                timeLabel.text = Utils.XLAT("event_season_pass_icon_settlement") + " " + Utils.FormatTime(_activityInfo.endTime - NetServerTime.inst.ServerTimestamp, true, false, true);
                break;
            default:
                break;
        }
    }

    public void Dispose()
    {
        // IsAvailable is checked first so Instance is not accessed when the oscillator is
        // unavailable.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
        rewardView.Dispose();
        challengeView.Dispose();
        animation.Dispose();
    }
}
