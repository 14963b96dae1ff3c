/*
 * Shows the season ticket challenge panel with two tabs, daily and season, each listing challenges
 * grouped into category views. SetData is the entry point. It refreshes the unclaimed-experience
 * and tab labels. It then either shows the ended tip and stops, or stores the data, splits
 * challenges by type and redraws the selected tab. OnSelectedHandler builds each tab's category
 * grouping on first use, caches it, and fills pooled category views in the grouping's order.
 * Dispose detaches the tab handler that Init attaches.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class SeasonTicketChallengeView : MonoBehaviour
{
    public UIButtonBar tab;
    public UILabel tabDailyLabel1;
    public UILabel tabDailyLabel2;
    public UILabel tabSeasonLabel1;
    public UILabel tabSeasonLabel2;
    public UILabel tipLabel;
    public GameObject endTipsObj;
    public GameObject notEndObj;
    public UILabel unclaimedExpLabel;
    [Header("daily")] 
    public GameObject dailyObj;
    public UITable tableDaily;
    public PrefabPool prefabPoolDaily;
    public UIScrollView scrollViewDaily;
    public GameObject dailyRed;
    [Header("season")] 
    public GameObject seasonobj;
    public UITable tableSeason;
    public PrefabPool prefabPoolSeason;
    public UIScrollView scrollViewSeason;
    public GameObject seasonRed;
    
    /// <summary>
    /// State that SetData stores and OnSelectedHandler reads later. It is only assigned when the
    /// panel is not in its ended state.
    /// </summary>
    private List<HonorPassChallengeInfo> _seasonChallengeInfoList;
    private UserSeasonTicketData _userSeasonTicketData;
    private UserSeasonTicketQuestDB _qeustDB;
    private Action<HonorPassChallengeInfo, UserSeasonTicketQuestData, Transform> _onClickGetBtn;   

    private List<HonorPassChallengeInfo> _dailyChallengeList;
    /// <summary>
    /// Maps category id to challenges, for this field and the season one below. Each is built on
    /// the first visit of its tab and then reused, so the grouping and sort order stay as first
    /// computed.
    /// </summary>
    private Dictionary<long, List<HonorPassChallengeInfo>> _seasonDailyChallengeCategoryDic;

    private List<HonorPassChallengeInfo> _seasonChallengeList;
    private Dictionary<long, List<HonorPassChallengeInfo>> _seasonSeasonChallengeCategoryDic;

    private List<SeasonTicketChallengeCategoryView> _dailyCategoryViewList;
    private List<SeasonTicketChallengeCategoryView> _seasonCategoryViewList;
    /// <summary>
    /// These flags limit the scroll reset to the first time each tab is shown, so later refreshes
    /// keep the player's scroll position.
    /// </summary>
    private bool _dailyFirst = true;
    private bool _seasonFirst = true;
    /// <summary>
    /// Remembered tab, 0 for daily and 1 for season. SetData reselects it so a refresh returns to
    /// the same page.
    /// </summary>
    private int _curTabIndex = 0;
    private bool _init;
    
    /// <summary>
    /// Guarded by _init so repeated SetData calls attach the tab handler only once, and Dispose can
    /// tell whether there is anything to detach.
    /// </summary>
    private void Init()
    {
        if (!_init)
        {
            tab.OnSelectedHandler += OnSelectedHandler;
            _init = true;
        }
    }

    public void SetData(bool isShow, UserSeasonTicketData userSeasonTicketData, List<HonorPassChallengeInfo> seasonChallengeInfoList, UserSeasonTicketQuestDB qeustDB, Action<HonorPassChallengeInfo, UserSeasonTicketQuestData, Transform> onClickGetBtn)
    {
        unclaimedExpLabel.text = userSeasonTicketData.UnclaimedExp().ToString();
        // The label is hidden when the unclaimed experience field is zero or less.
        NGUITools.SetActive(unclaimedExpLabel.gameObject, userSeasonTicketData.unclaimedExp > 0);

        // Plain tab titles are set first so they are correct even when the ended branch returns
        // before the counts are added.
        tabDailyLabel1.text = Utils.XLAT("event_season_pass_group_category_daily");
        tabDailyLabel2.text = Utils.XLAT("event_season_pass_group_category_daily");
        tabSeasonLabel1.text = Utils.XLAT("event_season_pass_group_category_weekly");
        tabSeasonLabel2.text = Utils.XLAT("event_season_pass_group_category_weekly");

        // isShow selects the ended-tip view; in that case no challenge data is stored or drawn.
        NGUITools.SetActive(endTipsObj, isShow);
        NGUITools.SetActive(notEndObj, !isShow);
        if (isShow)
        {
            return;
        }
        
        _seasonChallengeInfoList = seasonChallengeInfoList;
        _qeustDB = qeustDB;
        _onClickGetBtn = onClickGetBtn;
        _userSeasonTicketData = userSeasonTicketData;
        
        Init();

        // Only challenges whose type is exactly "daily" or "season" are listed; any other type
        // appears in neither tab.
        _dailyChallengeList = seasonChallengeInfoList.FindAll(x => x.type == "daily");
        _seasonChallengeList = seasonChallengeInfoList.FindAll(x => x.type == "season");

        NGUITools.SetActive(dailyRed, SeasonTicketManager.Instance.HaveComplete(_dailyChallengeList));
        NGUITools.SetActive(seasonRed, SeasonTicketManager.Instance.HaveComplete(_seasonChallengeList));

        int totalCount;
        // Each tab title gets a suffix built from the manager's counts, e.g. 3 and 8 give "(3/8)".
        int completeRewardCount = SeasonTicketManager.Instance.HaveCompleteRewardCount(_dailyChallengeList, out totalCount);
        tabDailyLabel1.text = Utils.XLAT("event_season_pass_group_category_daily") + string.Format("({0}/{1})", completeRewardCount,totalCount);
        tabDailyLabel2.text = Utils.XLAT("event_season_pass_group_category_daily") + string.Format("({0}/{1})", completeRewardCount,totalCount);
        completeRewardCount = SeasonTicketManager.Instance.HaveCompleteRewardCount(_seasonChallengeList, out totalCount);
        tabSeasonLabel1.text = Utils.XLAT("event_season_pass_group_category_weekly") + string.Format("({0}/{1})", completeRewardCount,totalCount);
        tabSeasonLabel2.text = Utils.XLAT("event_season_pass_group_category_weekly") + string.Format("({0}/{1})", completeRewardCount,totalCount);

        // When the remembered index already matches, the handler is called directly so the current
        // page is still redrawn with the new data.
        if (_curTabIndex != tab.SelectedIndex)
        {
            tab.SelectedIndex = _curTabIndex;
        }
        else
        {
            OnSelectedHandler(_curTabIndex);
        }
    }

    private void OnSelectedHandler(int index)
    {
        // Any index other than 0 or 1 hides both pages and matches no case below.
        NGUITools.SetActive(dailyObj, 0 == index);
        NGUITools.SetActive(seasonobj, 1 == index);
        _curTabIndex = index;
        
        switch (index)
        {
            case 0:
                tipLabel.text = Utils.XLAT("event_season_pass_not_claim_1");
                if (null == _seasonDailyChallengeCategoryDic)
                {
                    _seasonDailyChallengeCategoryDic = GetSeasonChallengeCategoryDic(_dailyChallengeList);
                }
                int count = _seasonDailyChallengeCategoryDic.Count;
                // View num is paired with the num-th category in the dictionary's enumeration,
                // which follows the sorted order built by GetSeasonChallengeCategoryDic.
                prefabPoolDaily.GetSpawnCount(count, ref _dailyCategoryViewList);
                var enumerator = _seasonDailyChallengeCategoryDic.GetEnumerator();
                int num = 0;
                while (enumerator.MoveNext())
                {
                    List<HonorPassChallengeInfo> challengeInfos = enumerator.Current.Value;
                    // Quest progress is looked up on every call, so reward states update even
                    // though the grouping is cached.
                    List<UserSeasonTicketQuestData> userSeasonTicketQuestDataList = _qeustDB.GetQuestDataList(challengeInfos);
                    _dailyCategoryViewList[num].SetData(_userSeasonTicketData, enumerator.Current.Key, challengeInfos, userSeasonTicketQuestDataList, tableDaily, _onClickGetBtn);
                    ++num;
                }

                enumerator.Dispose();
                // The table is repositioned only after every category view has its data.
                tableDaily.Reposition();
                if (_dailyFirst)
                {
                    scrollViewDaily.ResetPosition();
                    _dailyFirst = false;
                }
                break;
            case 1:
                // Same steps as the daily case, using the season-type list, pool, table and scroll
                // view.
                tipLabel.text = Utils.XLAT("event_season_pass_not_claim_2");
                if (null == _seasonSeasonChallengeCategoryDic)
                {
                    _seasonSeasonChallengeCategoryDic = GetSeasonChallengeCategoryDic(_seasonChallengeList);
                }
                count = _seasonSeasonChallengeCategoryDic.Count;
                prefabPoolSeason.GetSpawnCount(count, ref _seasonCategoryViewList);
                enumerator = _seasonSeasonChallengeCategoryDic.GetEnumerator();
                num = 0;
                while (enumerator.MoveNext())
                {
                    List<HonorPassChallengeInfo> challengeInfos = enumerator.Current.Value;
                    List<UserSeasonTicketQuestData> userSeasonTicketQuestDataList = _qeustDB.GetQuestDataList(challengeInfos);
                    _seasonCategoryViewList[num].SetData(_userSeasonTicketData, enumerator.Current.Key, challengeInfos, userSeasonTicketQuestDataList, tableSeason, _onClickGetBtn);
                    ++num;
                }

                enumerator.Dispose();
                tableSeason.Reposition();
                if (_seasonFirst)
                {
                    scrollViewSeason.ResetPosition();
                    _seasonFirst = false;
                }
                break;
        }
    }


    /// <summary>
    /// Groups challenges by categoryInternalId and returns the groups ordered for display. Each
    /// group is collected with FindAll the first time its category is met, so it keeps input order
    /// and holds at least one element, which makes x[0] below valid. An empty input gives an empty
    /// dictionary.
    /// </summary>
    private Dictionary<long, List<HonorPassChallengeInfo>> GetSeasonChallengeCategoryDic(List<HonorPassChallengeInfo> findAll)
    {
        Dictionary<long, List<HonorPassChallengeInfo>> dictionary = new Dictionary<long, List<HonorPassChallengeInfo>>();
        List<List<HonorPassChallengeInfo>> challengeInfoLists = new List<List<HonorPassChallengeInfo>>();
        int count = findAll.Count;
        for (int i = 0; i < count; i++)
        {
            HonorPassChallengeInfo challengeInfo = findAll[i];
            if (!dictionary.ContainsKey(challengeInfo.categoryInternalId))
            {
                List<HonorPassChallengeInfo> challengeInfos = findAll.FindAll(x => x.categoryInternalId == challengeInfo.categoryInternalId);
                dictionary.Add(challengeInfo.categoryInternalId, challengeInfos);
                challengeInfoLists.Add(challengeInfos);
            }
        }

        // Categories whose reward count reaches the total go after those still in progress, and
        // ties go by ascending category id. Example: ids 2 (0 of 2), 5 (3 of 3) and 7 (1 of 3)
        // order as 2, 7, 5.
        challengeInfoLists.Sort((x, y) =>
        {
            bool xReward = false;
            int xAll;
            int xHave = SeasonTicketManager.Instance.HaveRewardCount(x, out xAll);
            if (xHave >= xAll)
            {
                xReward = true;
            }
            bool yReward = false;
            int yAll;
            int yHave = SeasonTicketManager.Instance.HaveRewardCount(y, out yAll);
            if (yHave >= yAll)
            {
                yReward = true;
            }

            if (xReward == true && yReward == false)
            {
                return 1;
            }
            if (xReward == false && yReward == true)
            {
                return -1;
            }

            long xInternalId = x[0].categoryInternalId;
            long yInternalId = y[0].categoryInternalId;
            return xInternalId.CompareTo(yInternalId);
        });

        // The dictionary is cleared and refilled in sorted order. Since entries are only added
        // after the clear, enumerating it yields the categories in that order.
        dictionary.Clear();
        count = challengeInfoLists.Count;
        for (int i = 0; i < count; i++)
        {
            List<HonorPassChallengeInfo> challengeInfos = challengeInfoLists[i];
            dictionary.Add(challengeInfos[0].categoryInternalId, challengeInfos);
        }

        return dictionary;
    }

    /// <summary>
    /// Detaches the tab handler only if Init attached it.
    /// </summary>
    public void Dispose()
    {
        if (_init)
        {
            tab.OnSelectedHandler -= OnSelectedHandler;
        }
    }
}
