/*
 * Popup for the rewards earned by cumulative chest openings. On open it loads the user's ticket
 * data and the reward config, shows the claimed-times counter and a tip, and builds one chest
 * marker per configured reward along a progress bar, with a border marker at every reward except
 * the last. Tapping a claimable chest sends a claim request. Its response reloads the data, clears
 * all markers and rebuilds them. Closing or finalizing drops the claim subscription and releases
 * the markers to their pools.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class SeasonTicketOpenTimesRewardPopup : Popup
{
    /// <summary>
    /// RefreshOpenTimesUI always sets this to empty text.
    /// </summary>
    [SerializeField] private UILabel _openCountTxt; //累计次数
    [SerializeField] private UIProgressBar _progressBar;
    [SerializeField] private GameObject _progressBarContainer; //前景挂奖励宝箱
    [SerializeField] private GameObject _borderPrefab;
    [SerializeField] private OpenRewardItem _chestPrefab;
    [SerializeField] private UILabel _tips, _curOpenCountTxt;

    /// <summary>
    /// When null, the counter shows 0.
    /// </summary>
    private DB.UserSeasonTicketData.ClaimedBonus? _bonusStatus;
    private DB.UserSeasonTicketData _userSeasonTicketData;
    /// <summary>
    /// The order of this list sets the marker order along the bar.
    /// </summary>
    private List<HonorPassTreasureOpenRewardInfo> confRewards;

    public class OpenParameter : Popup.PopupParameter
    {
        public long m_chestInternalID;
    }

    /// <summary>
    /// 一进入, 刷新累计次数等状态
    ///     * 宝箱状态
    ///     * 当前开启次数
    /// </summary>
    /// <param name="orgParam"></param>
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(this.gameObject, true);
        var param = orgParam as OpenParameter;

        // Removed again in OnClose.
        SeasonTicketManager.Instance.OnResponseClaimBonusTimes += this.OnPayloadClaimBonusTimesDirty;
        
        // Must come first, because the refresh calls below read _userSeasonTicketData,
        // _bonusStatus and confRewards.
        InitData();
        RefreshOpenTimesUI();
        RefreshTipsUI();
        
        RefreshRewardUI();
    }

    #region 生成一次
    //-----------------------进度条和宝箱电量  --------------------
    private GameObjectPool _chestPool = new GameObjectPool();
    /// <summary>
    /// Tracks every chest created so ClearData can release it.
    /// </summary>
    private List<OpenRewardItem> _chestList = new List<OpenRewardItem>();

    private GameObjectPool _borderPool = new GameObjectPool();
    private List<GameObject> _borderList = new List<GameObject>();

    #endregion


    
    /// <summary>
    /// 初始化状态
    /// </summary>
    private void InitData()
    {
        RefreshData();
    }

    /// <summary>
    /// 清除数据重刷 销毁
    /// </summary>
    private void ClearData()
    {
        #region 清除宝箱
        // Each chest is deactivated and returned to the pool, and then the list and the pool are
        // cleared; CreateChestItem initializes the pool again before the next spawn.
        for (int i = 0; i < _chestList.Count; i++)
        {
            GameObject go = _chestList[i].gameObject;
            go.SetActive(false);
            _chestPool.Release(go);
        }
        _chestList.Clear();
        _chestPool.Clear();
        #endregion

        #region 清除间距
        for (int i = 0; i < _borderList.Count; i++)
        {
            GameObject go = _borderList[i].gameObject;
            go.SetActive(false);
            _borderPool.Release(go);
        }
        _borderList.Clear();
        _borderPool.Clear();
        #endregion
    }

    /// <summary>
    /// Unsubscribing here pairs with the subscription in OnOpen.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        SeasonTicketManager.Instance.OnResponseClaimBonusTimes -= this.OnPayloadClaimBonusTimesDirty;
        ClearData();
    }

    /// <summary>
    /// Runs OnClose as well. If OnClose already ran, the repeat removes no handler and releases
    /// nothing, because both lists are already empty.
    /// </summary>
    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        base.OnFinalize(orgParam);
        this.OnClose(orgParam);
    }
    #region 状态刷新

    /// <summary>
    /// 刷新状态数据
    /// </summary>
    private void RefreshData()
    {
        var activityData = SeasonTicketManager.Instance.SeasonTicketActivityInfo;
        // Dereferences activityData with no check, so an activity must exist while this popup is
        // open.
        _userSeasonTicketData = DB.DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(activityData.id);
        _bonusStatus = _userSeasonTicketData.claimedBonus;
        confRewards = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.InfoList;
    }

    /// <summary>
    /// 刷新宝箱进度条
    /// </summary>
    private void RefreshRewardUI()
    {
        int barWidth = _progressBar.foregroundWidget.width;
        Vector3 firstBarPos = _progressBar.foregroundWidget.transform.position;
        // Converts the bar foreground's world position into container-local space, where the
        // markers are placed.
        firstBarPos = _progressBarContainer.transform.InverseTransformPoint(firstBarPos);

        for (int i = 0; i < confRewards.Count; i++)
        {
            // Only the last reward is created without a border marker.
            CreateRewardUI(confRewards[i], firstBarPos, barWidth, i != confRewards.Count - 1);
        }

    }

    /// <summary>
    /// isShowItemTip drives the collider, and its negation drives the item's click. Claimed and
    /// unreached chests show item tips and cannot be clicked; reached and unknown ones turn tips
    /// off and enable the click that calls OnClaimReward. Only claimed chests pass their item id to
    /// SetSelected.
    /// </summary>
    protected OpenRewardItem CreateChestItem(Transform parent, long openRewardId)
    {
        var reward = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetData(openRewardId);
        long rewardID = reward.RewardId;
        long rewardAmount = reward.RewardAmount;


        // Initialized again for every chest with the same prefab and parent.
        _chestPool.Initialize(_chestPrefab.gameObject, parent.gameObject);
        GameObject obj = _chestPool.AddChild(parent.gameObject);
        NGUITools.SetActive(obj, true);
        OpenRewardItem item = obj.GetComponent<OpenRewardItem>();
        item.OpenRewardInteranlId = openRewardId;
        item.Times2Claim = reward.Num;

        item.OnClicked = this.OnClaimReward;
        var chest = item.rewardItem;

        _chestList.Add(item);
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(rewardID);
        chest.SetData(itemStaticInfo, rewardAmount);

        var claimedTimesRewardStatus = _userSeasonTicketData.GetOpenTimesRewardStatus(openRewardId);
        switch (claimedTimesRewardStatus)
        {
            case UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_REACH:
                chest.isShowItemTip = false;
                chest.GetComponent<BoxCollider>().enabled = chest.isShowItemTip;
                item.EnableClick(!chest.isShowItemTip);
                chest.SetSelected(0);
                break;
            case UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_CLAIMED:
                chest.isShowItemTip = true;
                chest.GetComponent<BoxCollider>().enabled = chest.isShowItemTip;
                item.EnableClick(!chest.isShowItemTip);
                chest.SetSelected(rewardID);
                break;
            case UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_NO_REACH:
                chest.isShowItemTip = true;
                chest.GetComponent<BoxCollider>().enabled = chest.isShowItemTip;
                item.EnableClick(!chest.isShowItemTip);
                chest.SetSelected(0);
                break;
            case UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_UNKOWN:
                chest.isShowItemTip = false;
                chest.GetComponent<BoxCollider>().enabled = chest.isShowItemTip;
                item.EnableClick(!chest.isShowItemTip);
                chest.SetSelected(0);
                break;
        }
        return item;
    }

    private void OnClaimReward(long openRewardInternalId)
    {
        SeasonTicketManager.Instance.SendRequestClaimBonusTimes(openRewardInternalId);
    }

    /// <summary>
    /// RefreshData must come before the UI refreshes. ClearData must come before RefreshRewardUI so
    /// the rebuilt markers replace the old ones instead of stacking on them. The tip text is not
    /// refreshed here.
    /// </summary>
    private void OnPayloadClaimBonusTimesDirty(long rewardInternalId)
    {
        this.RefreshData();
        this.RefreshOpenTimesUI();
        this.ClearData();
        this.RefreshRewardUI();
    }

    protected GameObject CreateBorderItem(Transform parent)
    {
        _borderPool.Initialize(_borderPrefab.gameObject, parent.gameObject);
        GameObject obj = _borderPool.AddChild(parent.gameObject);
        NGUITools.SetActive(obj, true);
        _borderList.Add(obj);
        return obj;
    }

    /// <summary>
    /// Example: origin x -300, width 600 and ratio 0.5 give xPos = -300 + 300 + 9.5 = 9.5. The y
    /// values come from the prefabs' local positions. The bar value is set again on each call, to
    /// the same progress each time.
    /// </summary>
    private void CreateRewardUI(HonorPassTreasureOpenRewardInfo data, Vector3 orgin, int width, bool needBorder = true)
    {
        _progressBar.value = _userSeasonTicketData.GetClaimedOpenTimesRewardProgress();//已宝箱累计开启次数
        float ratio = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetRewardNumRatio(data);
        float xPos = orgin.x + width * ratio + 9.5f;
        if (needBorder)
        {
            GameObject cell = CreateBorderItem(_progressBarContainer.transform);
            cell.transform.localPosition = new Vector3(xPos, _borderPrefab.transform.localPosition.y);
        }

        var chestItem = CreateChestItem(_progressBarContainer.transform, data.internalId);
        chestItem.transform.localPosition = new Vector3(xPos, _chestPrefab.transform.localPosition.y);

    }

    private void RefreshOpenTimesUI()
    {
        // A missing claimed-bonus record counts as 0.
        var timesRewardClaimedTimes = _bonusStatus.HasValue ? _bonusStatus.Value.times : 0;
        _openCountTxt.text = string.Empty;
        _curOpenCountTxt.text = Utils.XLAT("event_season_pass_chest_open_times", 0, timesRewardClaimedTimes);
    }
    private void RefreshTipsUI()
    {
        _tips.text = _userSeasonTicketData.IsOpenChestCountOverload() ? Utils.XLAT("event_season_pass_perfect_challenge") : Utils.XLAT("event_season_pass_chest_open_more");
    }
    #endregion

}
