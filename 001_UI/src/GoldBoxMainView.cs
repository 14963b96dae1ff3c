/*
 * Builds the gold box event screen. The first SetData stores the activity and box data, starts the
 * per-second countdown and the scroll listener, shows the item count and description, and lays out
 * the score reward track. The second SetData then fills the prize ring and the free, single and
 * ten-draw buttons. It reads _goldBoxData and _haveItemCount left by the first, so the first
 * SetData must run before it. OnClipMove shows an arrow while the last track item lies outside the
 * visible clip, and Dispose removes both listeners and disposes the animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;

public class GoldBoxMainView : MonoBehaviour
{
    //如果改动 GoldBoxMainView 的位置 必须 2.2.2 更新tutorial prefab
    public UIButtonBar tab;

    public UITexture itemIcon;
    public UILabel itemLabel;
    public UILabel remainTimeLabel;
    public UILabel descLabel;

    public List<GoldBoxRewardItem> roundComponentList;

    //抽一次
    public UITexture iconBoxTexture;
    public UIButton freeBtn;
    public UILabel freeBtnLabel;
    public UIButton oneBtn;
    public UILabel oneConsumeLabel;
    public UITexture oneIconTexture;
    public UILabel oneBtnLabel;
    //抽十次
    public UILabel tenConsumeLabel;
    public UITexture tenIconTexture;
    public UILabel tenBtnLabel;


    //成就相关
    public UILabel scoreLabel;
    public UILabel kingdomRankLabel;
    public UILabel gloablRankLabel;

    public PrefabPool prefabPool;
    public UIWidget sliderBgWidget;
    public UISlider slider;
    public UIScrollView scrollView;
    public GameObject arrowObj;
    public GoldBoxAnimation animation;

    /// <summary>
    /// Track spacing: the first score reward sits firstWidth from the origin and each later one
    /// otherWidth beyond the previous, so these two values also set the slider background width.
    /// </summary>
    public int firstWidth = 100;
    public int otherWidth = 340;



    private GoldBoxActivityData _activityData;
    private GoldBoxData _goldBoxData;
    /// <summary>
    /// Bag count of the activity item. It is refreshed only in the first SetData, and only when the
    /// item config exists; the cost label colours compare against it.
    /// </summary>
    private long _haveItemCount = 0L;



    /// <summary>
    /// Last spawned score reward item; OnClipMove does nothing until UpdateScoreReward sets it.
    /// </summary>
    private Transform _scrollViewLastTransform;

    private bool _first = true;
    /// <summary>
    /// Guards Init so the second-tick and clip-move handlers are added only once, however many
    /// times SetData runs.
    /// </summary>
    private bool _init = false;

    void Init()
    {
        if (!_init)
        {
            Oscillator.Instance.secondEvent += OnSecond;
            scrollView.panel.onClipMove += OnClipMove;
            _init = true;
        }
    }

    public void SetData(GoldBoxActivityData activityData, GoldBoxData goldBoxData, List<GoldenBoxMainInfo> mainInfoList, List<GoldenBoxScoreRewardInfo> rewardInfoList)
    {
        // Each null check logs and returns before any field is stored, so the view keeps showing
        // its previous data.
        if (null == goldBoxData)
        {
            D.Error("GoldBoxData is null");
            return;
        }

        if (null == mainInfoList)
        {
            D.Error("mainInfoList is null");
            return;
        }

        if (null == rewardInfoList)
        {
            D.Error("rewardInfoList is null");
            return;
        }

        _activityData = activityData;
        _goldBoxData = goldBoxData;

        Init();
        // Renders the remaining time now instead of waiting for the first Oscillator tick; the
        // argument is not read.
        OnSecond(-1);
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(activityData.itemId);
        if (null != itemInfo)
        {
            BuilderFactory.Instance.Build(itemIcon, itemInfo.ImagePath);
            //底部抽奖物品图标
            BuilderFactory.Instance.Build(oneIconTexture, itemInfo.ImagePath);
            BuilderFactory.Instance.Build(tenIconTexture, itemInfo.ImagePath);

            _haveItemCount = ItemBag.Instance.GetItemCount(activityData.itemId);
            itemLabel.text = Utils.FormatThousands(_haveItemCount.ToString());
        }

        // The description needs the first two main infos, whose rewardScore values become
        // arguments 0 and 1; with fewer than two, descLabel keeps its old text. Argument 2 is the
        // rank score config value, or an empty string when that row is missing.
        if (mainInfoList.Count >= 2)
        {
            GameConfigInfo configInfo = ConfigManager.inst.DB_GameConfig.GetData(GoldBoxManager.RANK_SCORE);
            string duan = null != configInfo ? configInfo.ValueString : string.Empty;
            descLabel.text = Utils.XLAT("event_gold_chest_detail",
                0, mainInfoList[0].rewardScore,
                1, mainInfoList[1].rewardScore,
                2, duan);
        }

        UpdateScoreReward(goldBoxData, rewardInfoList);
    }

    void UpdateScoreReward(GoldBoxData goldBoxData, List<GoldenBoxScoreRewardInfo> rewardInfoList)
    {
        scoreLabel.text = goldBoxData.score.ToString();
        // A rank of 0 or below shows "--" instead of a number.
        kingdomRankLabel.text = Utils.XLAT("event_gold_chest_local_rank", 0, goldBoxData.kingdomRank > 0L ? goldBoxData.kingdomRank.ToString() : "--");
        gloablRankLabel.text = Utils.XLAT("event_gold_chest_world_rank", 0, goldBoxData.globalRank > 0L ? goldBoxData.globalRank.ToString() : "--");

        int size = rewardInfoList.Count;
        if (size > 0)
        {
            Transform scrollToTransform = null;
            int totalWidth = 0;
            float curWidth = 0;

            List<GoldBoxScoreRewardItem> list = null;
            // The code relies on the pool leaving at least size entries in list, since list[size -
            // 1] is read next.
            prefabPool.GetSpawnCount(size, ref list, true);

            _scrollViewLastTransform = list[size - 1].transform;
            float posY = prefabPool.game_Prefab.transform.localPosition.y;

            // Example with firstWidth 100, otherWidth 340, scoreReq 100, 300, 600 and score 400:
            // the items land at x 100, 440 and 780. curWidth reaches 440 from the two reached
            // steps, then adds (400 - 300) / (600 - 300) * 340 ≈ 113.3 for the partial third
            // segment, giving 553.3.
            for (int i = 0; i < size; i++)
            {
                if (i == 0)
                {
                    if (goldBoxData.score >= rewardInfoList[i].scoreReq)
                    {
                        curWidth += firstWidth;
                    }
                    totalWidth += firstWidth;
                }
                else
                {
                    if (goldBoxData.score >= rewardInfoList[i].scoreReq)
                    {
                        curWidth += otherWidth;
                    }
                    totalWidth += otherWidth;
                }

                // Only the first unreached reward adds a partial segment and becomes the focus
                // target. If every requirement is met, curWidth equals totalWidth and nothing is
                // focused.
                if (null == scrollToTransform && goldBoxData.score < rewardInfoList[i].scoreReq)
                {
                    if (i > 0)
                    {
                        curWidth += (goldBoxData.score - rewardInfoList[i - 1].scoreReq) * 1.0f / (rewardInfoList[i].scoreReq - rewardInfoList[i - 1].scoreReq) * otherWidth;
                    }
                    else
                    {
                        curWidth += goldBoxData.score * 1.0f / rewardInfoList[i].scoreReq * firstWidth;
                    }
                    scrollToTransform = list[i].transform;
                }

                // Each item sits at the running total after its own segment is added, so item 0 is
                // at firstWidth, not at 0.
                Vector3 localPos = new Vector3(totalWidth, posY);
                
                list[i].SetData(rewardInfoList[i], goldBoxData, localPos, (i + 1) == size);
            }

            sliderBgWidget.width = totalWidth;
            // Both terms are offset by 25 before dividing: with the example above this gives
            // (553.3 - 25) / (780 - 25) ≈ 0.70, and when all rewards are reached it gives 1.
            slider.value = (curWidth - 25) / (totalWidth - 25);
            // The scroll view is reset first and then focused on the first unreached reward, if
            // there is one. OnClipMove is called directly afterwards so the arrow matches the
            // final position without waiting for a clip event.
            scrollView.ResetPosition();
            if (null != scrollToTransform)
            {
                Utils.FocusOnChild(scrollView, scrollToTransform);
            }

            OnClipMove(scrollView.panel);
        }
    }

    /// <summary>
    /// 宝箱奖励
    /// </summary>
    /// <param name="mainInfo"></param>
    /// <param name="boxDropInfoList"></param>
    public void SetData(GoldenBoxMainInfo mainInfo, List<GoldenBoxDropInfo> boxDropInfoList, string boxIconPath)
    {
        if (null == mainInfo)
        {
            D.Error("mainInfo is null");
            return;
        }

        if (null == boxDropInfoList)
        {
            D.Error("boxDropInfoList is null");
            return;
        }

        // Slots with no drop at that showLocation get -1 for both item id and amount, and no
        // highlight effect.
        for (int i = 0, count = roundComponentList.Count; i < count; i++)
        {
            GoldenBoxDropInfo dropInfo = boxDropInfoList.Find(x => x.showLocation == i + 1);
            roundComponentList[i].SetData(mainInfo, dropInfo != null ? dropInfo.itemInternalId : -1, dropInfo != null ? dropInfo.rewardNum : -1, dropInfo != null ? dropInfo.showEffect >= 1 : false);
        }

        // The free and single-draw buttons never show together: the free one shows while free
        // draws remain for this box, otherwise the paid one shows.
        bool haveFreeTimes = _goldBoxData.HaveFreeTime(mainInfo.internalId);
        NGUITools.SetActive(freeBtn.gameObject, haveFreeTimes);
        freeBtnLabel.text = Utils.XLAT("event_gold_chest_free_spin_1_button", 0, mainInfo.dailyfreeTimes);

        NGUITools.SetActive(oneBtn.gameObject, !haveFreeTimes);
        oneConsumeLabel.text = mainInfo.itemReqValue.ToString();
        oneConsumeLabel.color = _haveItemCount >= mainInfo.itemReqValue ? new Color(0.96862745f, 0.8f, 0.003921569f) : Color.red;
        oneBtnLabel.text = Utils.XLAT("event_gold_chest_free_spin_2_button");

        // The ten-draw price is itemReqValue * tenPriceRate. With 5 and 9 it costs 45, so 40 owned
        // items turn this label red while the single cost keeps its normal colour.
        tenConsumeLabel.text = (mainInfo.itemReqValue * mainInfo.tenPriceRate).ToString();
        tenConsumeLabel.color = _haveItemCount >= mainInfo.itemReqValue * mainInfo.tenPriceRate ? new Color(0.96862745f, 0.8f, 0.003921569f) : Color.red;
        tenBtnLabel.text = Utils.XLAT("event_gold_chest_free_spin_3_button");

     
        BuilderFactory.Instance.HandyBuild(iconBoxTexture, boxIconPath, null);
    }

    void OnSecond(int second)
    {
        // Counts down to showEndTime using server time on every tick. Whenever isShow() reports
        // true, the popups and dialog are closed and the introduce popup is opened, and this
        // happens again on each later tick while it stays true.
        remainTimeLabel.text = Utils.XLAT("event_begins_in_status", 0, Utils.FormatTime(_activityData.showEndTime - NetServerTime.inst.ServerTimestamp));
        if (_activityData.isShow())
        {
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
            UIManager.inst.OpenPopup("GoldBox/GoldBoxIntroducePopup", null);
        }
    }

    void OnClipMove(UIPanel panel)
    {
        if (null != _scrollViewLastTransform)
        {
            Vector3 lastPos = _scrollViewLastTransform.position;

            Vector3[] worldCorner = scrollView.panel.localCorners;
            Vector3 localPos = scrollView.panel.cachedTransform.InverseTransformPoint(lastPos);
            // Converts the last item's world position into panel space. The arrow shows when that
            // x, measured from localCorners[1].x, is at least the clip region width.
            NGUITools.SetActive(arrowObj, (localPos.x - worldCorner[1].x >= scrollView.panel.baseClipRegion.z));
        }
    }

    public void Dispose()
    {
        // Oscillator may already be gone at teardown, so its handler is removed only when
        // IsAvailable is true.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
        scrollView.panel.onClipMove -= OnClipMove;
        animation.Dispose();
    }
}
