/*
 * Drives the season ticket chest-opening screen: it fetches chest and key wrappers from
 * SeasonTicketManager, lays out one chest item per wrapper in a scroll view, tracks the selected
 * index, and switches the bottom controls between a pay layout and a free layout with a two-tab
 * bar. SetData must run first, because it wires every button, selection and scroll callback and
 * then calls ResetData to build the chest view. Open clicks go through wishJudging, which raises
 * Tell_OnWishClicked or a get-more callback to the owner. The owner then calls ResetData with
 * reward info, PlayShowRewardAnimaition and ShowResultUiView in turn. m_itemWrappers,
 * m_selected_idx, _style, m_dropInfos and isFreeOpen are shared by all of these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB;
using UI;
using UnityEngine;

public class SeasonTicketChestOpenMainView : MonoBehaviour
{
    /// <summary>
    /// Raised by OnBackClicked only while the chest view, not the reward view, is showing.
    /// </summary>
    public Action Tell_BackDlg;
    /// <summary>
    /// Raised by wishJudging with a compose id (m_composeId2 on the free tab, m_composeId1
    /// otherwise) and the number of chests to open.
    /// </summary>
    public Action<long, long> Tell_OnWishClicked;
    /// <summary>
    /// Raised by wishJudging with the key's internal id and true when the chest has no keys to open
    /// it with.
    /// </summary>
    public Action<long, bool> Tell_GetMoreKey;
    /// <summary>
    /// The get-more-chest branch of wishJudging passes the chest's internal id and false.
    /// </summary>
    public Action<long, bool> Tell_GetMoreChest;

    /// <summary>
    /// Picked for each selected chest in the SelectedIdx setter from IsFree(). EPAY shows
    /// mBottomRoot, and EFREE shows freeBottomRoot with its tab bar.
    /// </summary>
    private enum ENUM_BOTTOM_BTN_STYLE
    {
        EPAY,
        EFREE,
    }

    /// <summary>
    /// Cast from freeBtnTab.SelectedIndex in RefreshBottomFreeBtn, so EKEY is tab 0 (open with
    /// keys) and EFREE is tab 1 (free open).
    /// </summary>
    private enum ENUM_BOTTOM_BTN_FREE_STYLE
    {
        ENONE = -1,
        EKEY,
        EFREE,
    }

    public GameObject m_chestRoot;
    public UIEventTrigger m_detailTexBtn;
    public UILabel m_chestNameLbl;
    /// <summary>
    /// Visible only when the selected chest is limited-time and has time left. OnSecondEvent
    /// rewrites its text.
    /// </summary>
    [SerializeField]
    private UILabel m_limitedTimechestLeftTimeTxt;
    public GameObject mBottomRoot;
    public UILabel m_chestNumLbl;
    public GameObject mConsumeItemBtn;
    public UITexture consumeItemIconTexture;
    public UILabel consumeItemCountLabel;
    public UIButton m_getMoreConsumeItemBtn;
    /// <summary>
    /// Shown with the multi-open button when more than one chest can be opened; otherwise it is
    /// hidden and wishOneBtn2 is shown instead.
    /// </summary>
    public UIGrid m_wishBtnsGrid;
    public UIButton wishOneBtn;
    public UILabel wishOneLabel;
    public UIButton wishOneBtn2;
    public UILabel wishOneLabel2;
    public UIButton wishTenBtn;
    public UIButtonGray wishTenBtnGray;
    public UILabel wishTenLabel;
    public UILabel openTipsTxt;
    public GameObject freeBottomRoot;
    public UILabel freeChestNumLbl;
    public GameObject freeConsumeItemBtn;
    public UITexture freeConsumeItemIconTexture;
    public UILabel freeConsumeItemCountLabel;
    public UIButton freeGetMoreConsumeItemBtn;
    /// <summary>
    /// Index 0 is the key tab and index 1 the free tab. GetMaxWishCount, wishJudging,
    /// GetWishOrGetMore and PlayShowRewardAnimaition all read it, so the same open click can send a
    /// different compose id depending on the tab.
    /// </summary>
    public UIButtonBar freeBtnTab;
    /// <summary>
    /// ShowBottomFreeBtnRoot rewinds this tween and replays it, and HideBottomFreeBtnRoot rewinds
    /// it.
    /// </summary>
    public TweenPosition freeTabShowTween;
    /// <summary>
    /// Receives the selected wrapper every time SelectedIdx is set.
    /// </summary>
    public SeasonTicketChestOpenRedPointView freeTabRedPoint;
    public UIGrid freeWishBtnsGrid;
    public UIButton freeWishOneBtn;
    public UILabel freeWishOneLabel;
    public UIButton freeWishOneBtn2;
    public UILabel freeWishOneLabel2;
    public UIButton freeWishTenBtn;
    public UIButtonGray freeWishTenBtnGray;
    public UILabel freeWishTenLabel;
    public UILabel freeOpenTipsTxt;
    /// <summary>
    /// Repositioned after the free tips text or the consume button changes visibility, so the
    /// remaining rows close up.
    /// </summary>
    public UITable BtnAndTipsTable;

    /// <summary>
    /// Shown only when the selected chest belongs to the current season (RefreshFloatView), and
    /// hidden while dragging.
    /// </summary>
    [SerializeField]
    private SeasonTicketFloatingRewardView _floatView;

    // chest part
    public UIScrollView m_scrollView;
    public UIGrid grid;
    /// <summary>
    /// When assigned, this drives selection by index and takes precedence over centerOnChild in
    /// ResetChestView.
    /// </summary>
    public SingleSelectScrollView m_selectionDetector;
    public UICenterOnChild centerOnChild;
    /// <summary>
    /// GetSpawnCount fills m_chestList with exactly as many items as there are wrappers.
    /// </summary>
    public PrefabPool m_chestPool;
    /// <summary>
    /// Position i holds the item built from m_itemWrappers[i] with mIndex i, so SelectedIdx indexes
    /// both collections.
    /// </summary>
    private List<SeasonTicketChestItem> m_chestList;
    /// <summary>
    /// Start index for the selection-detector path. It falls back to 0 when it is at or past the
    /// last index: the default 1 selects index 1 of 3 chests, but index 0 when there are 2 chests
    /// (1 &gt;= 1).
    /// </summary>
    public int m_selectedIdxAddition = 1;
    /// <summary>
    /// Scale of the selected chest icon. Dragging interpolates each icon between this and
    /// Vector3.one.
    /// </summary>
    private readonly Vector3 R_ZOOM_SCALE = new Vector3(1.2f, 1.2f, 1.0f);
    /// <summary>
    /// Re-fetched from SeasonTicketManager by ResetData and ResetChestAndKeyData. It is never
    /// patched in place.
    /// </summary>
    private ItemStaticInfoHashWrapper[] m_itemWrappers;
    /// <summary>
    /// -1 means no selection. ResetChestView writes this field directly because the SelectedIdx
    /// setter indexes m_itemWrappers and cannot take -1.
    /// </summary>
    private int m_selected_idx = -1;
    /// <summary>
    /// Internal id of the chest to reselect after the chest list is rebuilt, or -1 for none.
    /// </summary>
    private long _oldSelectedChestId = -1;
    /// <summary>
    /// Set by every open click and cleared by OnBackClicked. While it is true, the free tab hides
    /// its description tip.
    /// </summary>
    private bool isFreeOpen = false;
    /// <summary>
    /// Changed only by the SelectedIdx setter. It starts as EPAY, the enum's zero value.
    /// </summary>
    private ENUM_BOTTOM_BTN_STYLE _style;

    /// <summary>
    /// Returns null when nothing is selected or the index is outside the current wrapper array, so
    /// callers null-check this rather than the index.
    /// </summary>
    private ItemStaticInfoHashWrapper SelectedChestWrapperInfo
    {
        get
        {
            if (m_itemWrappers != null && 0 <= SelectedIdx && SelectedIdx < m_itemWrappers.Length)
            {
                return m_itemWrappers[SelectedIdx];
            }
            return null;
        }
    }

    /// <summary>
    /// The setter has no bounds check, so callers must pass a valid index. Besides storing the
    /// index, it re-derives _style, updates the red point and toggles the limited-time label from
    /// the newly selected wrapper.
    /// </summary>
    int SelectedIdx
    {
        get
        {
            return m_selected_idx;
        }

        set
        {
            m_selected_idx = value;
            _style = m_itemWrappers[m_selected_idx].IsFree() ?
                ENUM_BOTTOM_BTN_STYLE.EFREE : ENUM_BOTTOM_BTN_STYLE.EPAY;
            freeTabRedPoint.SetData(m_itemWrappers[m_selected_idx]);
            NGUITools.SetActive(m_limitedTimechestLeftTimeTxt.gameObject,
                m_itemWrappers[m_selected_idx].IsLimitedTime() && 0 != m_itemWrappers[m_selected_idx].GetLeftTime());
        }
    }

    private void Start()
    {
        D.Log("start");
    }

    /// <summary>
    /// Public entry point. ResetData runs first so the chest view is built and, where selection
    /// happens immediately, _style reflects the chosen chest before the bottom root is picked
    /// below. Each onClick list is cleared before its handler is added, so repeated SetData calls
    /// leave exactly one handler per button.
    /// </summary>
    public void SetData(long forceSelectedChestInternalId = -1)
    {
        ResetData(null, forceSelectedChestInternalId);
        wishOneBtn.onClick.Clear();
        EventDelegate.Add(wishOneBtn.onClick, OnOneWishClicked);
        wishOneBtn2.onClick.Clear();
        EventDelegate.Add(wishOneBtn2.onClick, OnOneWishClicked);
        wishTenBtn.onClick.Clear();
        EventDelegate.Add(wishTenBtn.onClick, OnTenWishClicked);

        freeWishOneBtn.onClick.Clear();
        EventDelegate.Add(freeWishOneBtn.onClick, OnOneWishClicked);
        freeWishOneBtn2.onClick.Clear();
        EventDelegate.Add(freeWishOneBtn2.onClick, OnOneWishClicked);
        freeWishTenBtn.onClick.Clear();
        EventDelegate.Add(freeWishTenBtn.onClick, OnTenWishClicked);

        m_getMoreConsumeItemBtn.onClick.Clear();
        EventDelegate.Add(m_getMoreConsumeItemBtn.onClick, OnGetMoreKeyClicked);

        freeGetMoreConsumeItemBtn.onClick.Clear();
        EventDelegate.Add(freeGetMoreConsumeItemBtn.onClick, OnGetMoreKeyClicked);

        m_rewardGetMoreKeyBtn.onClick.Clear();
        EventDelegate.Add(m_rewardGetMoreKeyBtn.onClick, OnGetMoreKeyClicked);

        m_detailTexBtn.onClick.Clear();
        EventDelegate.Add(m_detailTexBtn.onClick, OnChestDetailClicked);

        // Tab changes only refresh the free buttons. OnTabSelected ignores them in pay style.
        freeBtnTab.OnSelectedHandler = OnTabSelected;

        if (null != m_selectionDetector)
        {
            m_selectionDetector.Tell_OnSelected = OnChestSelected;
        }

        // In the centering path, selection follows whichever chest ends up centered. The drag
        // callbacks hide the bottom UI while scrolling, rescale icons during momentum, and restore
        // the UI when scrolling stops.
        if (null != centerOnChild)
        {
            centerOnChild.onFinished = OnChestSelected;

            m_scrollView.onMomentumMove = OnScrollViewDargging;
            m_scrollView.onDragStarted = OnScrollViewStart;
            m_scrollView.onStoppedMoving = OnScrollViewStop;
        }

        // Free style always starts on tab 0, the key tab.
        if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style)
        {
            NGUITools.SetActive(mBottomRoot, true);
            HideBottomFreeBtnRoot();
        }
        else
        {
            NGUITools.SetActive(mBottomRoot, false);
            ShowBottomFreeBtnRoot();
            freeBtnTab.SelectedIndex = 0;
        }

        _floatView.SetData();
    }

    /// <summary>
    /// Re-reads wrappers and the open-tips count and hides effects before building either view. A
    /// null reward info builds the chest view; otherwise it builds the reward view. m_isReardView
    /// records which one, and OnBackClicked relies on it.
    /// </summary>
    public void ResetData(SeasonTicketComposeAndUseInfo rewardInfo_, long forceSelectChestId = -1)
    {
        m_itemWrappers = SeasonTicketManager.Instance.GetChestAndKeyDataInBag();
        _openTipsNum = GetOpenTipsCount();
        ResetEffectView();
        if (rewardInfo_ == null)
        {
            m_isReardView = false;
            ResetChestView(forceSelectChestId);
        }
        else
        {
            m_isReardView = true;
            ResetRewardView(rewardInfo_);
        }
    }

    /// <summary>
    /// Refreshes counts and icons for the existing selection without rebuilding the chest items.
    /// E_ALL updates both the chest labels and the reward labels.
    /// </summary>
    public void ResetChestAndKeyData()
    {
        m_itemWrappers = SeasonTicketManager.Instance.GetChestAndKeyDataInBag();
        RefreshChestAndKeyDesc(false, ENUM_CHEST_VIEW_TYPE.E_ALL);
    }

    #region Chest_View

    /// <summary>
    /// Rebuilds the chest items and restores a selection. An explicit forceSelectChestId wins;
    /// otherwise the id of the chest selected before the rebuild is remembered, so returning from
    /// the reward view lands on the same chest. With zero wrappers, the grid is hidden and nothing
    /// is selected.
    /// </summary>
    private void ResetChestView(long forceSelectChestId = -1)
    {
        NGUITools.SetActive(m_chestRoot, true);
        NGUITools.SetActive(m_rewardRoot, false);

        _oldSelectedChestId = forceSelectChestId;

        if (forceSelectChestId == -1 && SelectedIdx != -1 && null != SelectedChestWrapperInfo)
        {
            _oldSelectedChestId = SelectedChestWrapperInfo.m_chestInfo.internalId;
        }

        // The field is set directly to skip the setter, which would index the wrapper array with
        // -1.
        m_selected_idx = -1;

        var chestCount = m_itemWrappers != null ? m_itemWrappers.Length : 0;
        NGUITools.SetActive(grid.gameObject, chestCount > 0);
        if (chestCount > 0)
        {
            m_chestPool.GetSpawnCount(
                chestCount,
                ref m_chestList
            );

            // Each item gets its list index and chest id, the tap callback, a closed icon from the
            // chest info and an open icon from the composed chest info.
            for (var i = 0; i < chestCount; i++)
            {
                var chestInfo = m_itemWrappers[i].m_chestInfo;
                var chestOpenInfo = m_itemWrappers[i].MComposedChestInfo1;
                m_chestList[i].SetData(i, chestInfo.internalId);
                m_chestList[i].Tell_OnClick = OnChestTouchedByFinger;
                BuilderFactory.Instance.Build(m_chestList[i].mChestIcon, chestInfo.ImagePath);
                BuilderFactory.Instance.Build(m_chestList[i].mChestOpenIcon, chestOpenInfo.ImagePath);
            }

            if (null != m_selectionDetector)
            {
                Vector3 resetGridPos = Vector3.zero;
                // A single chest is centered and scrolling is turned off.
                if (chestCount == 1)
                {
                    grid.pivot = UIWidget.Pivot.Center;
                    grid.transform.localPosition = resetGridPos;

                    m_scrollView.enabled = false;
                    m_scrollView.ResetPosition();
                    grid.Reposition();
                }
                else if (chestCount == 2)
                {
                    grid.pivot = UIWidget.Pivot.Left;
                    grid.transform.localPosition = resetGridPos;

                    m_scrollView.enabled = true;
                    m_scrollView.ResetPosition();
                    grid.Reposition();
                }
                else
                {
                    grid.pivot = UIWidget.Pivot.Left;
                    grid.transform.localPosition = resetGridPos;

                    m_scrollView.enabled = true;
                    m_scrollView.ResetPosition();
                    grid.Reposition();

                    var panelBeginLocalPos = m_scrollView.transform.localPosition;
                    var panelNewLocalPos = new Vector3(-grid.cellWidth, panelBeginLocalPos.y, panelBeginLocalPos.z);
                    var deltaBeginNewLocalPos = panelNewLocalPos - panelBeginLocalPos;
                    var clipOffset = m_scrollView.panel.clipOffset;
                    clipOffset.x -= deltaBeginNewLocalPos.x;
                    clipOffset.y -= deltaBeginNewLocalPos.y;
                    m_scrollView.panel.clipOffset = clipOffset;
                    m_scrollView.transform.localPosition = panelNewLocalPos;
                }

                // Example: with m_selectedIdxAddition 1, three or more chests select index 1, and
                // two chests select index 0.
                var newSelectIdx = (m_selectedIdxAddition >= chestCount - 1 ? 0 : m_selectedIdxAddition);
                OnChestSelected(newSelectIdx);
            }
            else if (null != centerOnChild)
            {
                if (chestCount == 1)
                {
                    m_scrollView.enabled = false;
                }
                else
                {
                    m_scrollView.enabled = true;
                }

                // With no remembered id, the first chest is centered and selected now. Otherwise
                // the coroutine looks up the remembered id after a short wait.
                if (_oldSelectedChestId == -1)
                {
                    InitFirstSelectedChest();
                    OnChestSelected();
                }
                else
                {
                    DelaySelectOldChest();
                }
            }

            // Re-enables every chest item and the count and consume widgets that the open
            // animation state hides.
            PrepareForOpenChest(ENUM_BOTTOM_BTN_SHOW_STATUS.EChestView);
        }
    }

    /// <summary>
    /// Recenter runs before CenterOn so the first chest is targeted from the current layout.
    /// </summary>
    private void InitFirstSelectedChest()
    {
        if (centerOnChild != null && m_chestList != null && m_chestList.Count != 0)
        {
            centerOnChild.Recenter();
            centerOnChild.CenterOn(m_chestList[0].transform);
        }
    }

    /// <summary>
    /// Holds the pending reselect coroutine so that only one runs at a time.
    /// </summary>
    private Coroutine _forceSelectRoutine;

    private void DelaySelectOldChest()
    {
        if (_forceSelectRoutine != null)
        {
            StopCoroutine(_forceSelectRoutine);
        }
        _forceSelectRoutine = StartCoroutine(ResetFirstToOldSelectedChest());
    }

    /// <summary>
    /// Waits 0.05 s, resets the scroll view and grid, then centers and selects the chest whose id
    /// matches _oldSelectedChestId. If the object was destroyed during the wait, it does nothing.
    /// If no chest matches, the selection stays at -1.
    /// </summary>
    private IEnumerator ResetFirstToOldSelectedChest()
    {
        yield return new WaitForSeconds(0.05f);

        if (gameObject)
        {
            m_scrollView.ResetPosition();
            grid.Reposition();

            // try to find recorded chest
            for (var i = 0; i < m_chestList.Count; i++)
            {
                if (_oldSelectedChestId == m_chestList[i].mChestInteralId)
                {
                    // find it successfully
                    centerOnChild.Recenter();
                    centerOnChild.CenterOn(m_chestList[i].transform);

                    OnChestSelected();
                    break;
                }
            }
        }
    }

    #endregion

    #region Reward_View

    public GameObject m_rewardRoot;
    public UITexture m_rewardConsumeKeyIconTexture;
    public UILabel m_rewardConsumeKeyCountLabel;
    public UIButton m_rewardGetMoreKeyBtn;
    public UITexture m_rewardConsumeChestIconTex;
    public UILabel m_rewardConsumeChestCountlbl;
    public UIScrollView m_rewardScrollView;
    public UITable m_rewardUiTable;
    public PrefabPool m_rewardPrefabPool;
    /// <summary>
    /// One result item per drop group, filled by m_rewardPrefabPool in ResetRewardView.
    /// </summary>
    private List<SeasonTicketChestResultItem> m_itemList;

    /// <summary>
    /// PlayOpenChestEffect turns this off and then on, and ResetEffectView hides it.
    /// </summary>
    public GameObject m_openChestEffect;
    public GameObject mShowRewardAnimationSRoot;
    public SeasonTicketRewardAnimationCtrl m_rewardAniCtrl;

    public GameObject mFreeShowRewardAnimationSRoot;
    public SeasonTicketRewardAnimationCtrl m_freeRewardAniCtrl;

    /// <summary>
    /// True while the reward view is showing. OnBackClicked uses it to go back to the chest view
    /// instead of closing.
    /// </summary>
    private bool m_isReardView = false;
    /// <summary>
    /// Set by ResetRewardView and cleared by wishJudging when a new open is requested.
    /// PlayShowRewardAnimaition and ShowResultUiView do nothing useful while it is null.
    /// </summary>
    private SeasonTicketComposeAndUseInfo m_dropInfos = null;
    /// <summary>
    /// Result of GetOpenTipsCount, recomputed on every ResetData.
    /// </summary>
    private long _openTipsNum = 0;

    /// <summary>
    /// Fills one result row per drop group, labelled with its 1-based position (i = 0 is shown as
    /// 1). It then restarts the open effect and raises the open-chest animation event with the
    /// still-current SelectedIdx, since the reward path does not reset the selection.
    /// </summary>
    private void ResetRewardView(SeasonTicketComposeAndUseInfo dropGroupInfos_)
    {
        m_dropInfos = dropGroupInfos_;
        var count = dropGroupInfos_.MAllDropGroupInfo.Count;
        NGUITools.SetActive(m_rewardUiTable.gameObject, count > 0);

        if (count > 0)
        {
            m_rewardPrefabPool.GetSpawnCount(
                count,
                ref m_itemList,
                false
            );

            for (var i = 0; i < count; i++)
            {
                m_itemList[i].SetData(dropGroupInfos_.MAllDropGroupInfo[i], Utils.XLAT("event_season_pass_reward_purchase_sub", 0, (i + 1)));
            }

            m_rewardScrollView.ResetPosition();
            m_rewardUiTable.Reposition();
        }

        PlayOpenChestEffect();

        if (null != SeasonTicketEvent.Tell_OnPlayOpenChestAnimation)
        {
            SeasonTicketEvent.Tell_OnPlayOpenChestAnimation(SelectedIdx);
        }
    }

    /// <summary>
    /// With isOnlyOne_ true, only the open effect is hidden and both reward animation roots keep
    /// their state.
    /// </summary>
    private void ResetEffectView(bool isOnlyOne_ = false)
    {
        NGUITools.SetActive(m_openChestEffect, false);
        if (!isOnlyOne_)
        {
            NGUITools.SetActive(mShowRewardAnimationSRoot, false);
            NGUITools.SetActive(mFreeShowRewardAnimationSRoot, false);
        }
    }

    #endregion

    #region Chest And Key
    /// <summary>
    /// Index-based selection from the selection detector. If the index is unchanged, it returns
    /// early. Otherwise it restores the previous icon to normal scale before zooming the new one,
    /// so at most one icon is enlarged, and then refreshes the chest labels.
    /// </summary>
    private void OnChestSelected(int idx_)
    {
        int count = m_itemWrappers.Length;
        var newIdx_ = idx_ >= count ? count - 1 : idx_; //此处是防止越界导致报错
        if (SelectedIdx == newIdx_)
        {
            return;
        }

        if (0 <= SelectedIdx && SelectedIdx < m_itemWrappers.Length)
        {
            // inverse last one
            m_chestList[SelectedIdx].mChestIcon.transform.localScale = Vector3.one;
        }
        SelectedIdx = newIdx_;
        m_chestList[SelectedIdx].mChestIcon.transform.localScale = R_ZOOM_SCALE;
        RefreshChestAndKeyDesc(false, ENUM_CHEST_VIEW_TYPE.E_CHEST);
    }

    /// <summary>
    /// Centering-based selection: it maps the centered object to its m_chestList position by mIndex
    /// and then applies the same unscale, zoom and refresh steps as the index overload. It also
    /// refreshes the float view, which the index overload does not.
    /// </summary>
    private void OnChestSelected()
    {
        if (centerOnChild.centeredObject != null)
        {
            SeasonTicketChestItem chest = centerOnChild.centeredObject.GetComponent<SeasonTicketChestItem>();
            int count = m_itemWrappers.Length;

            int tempIdx = m_chestList.FindIndex(x => x.mIndex == chest.mIndex); //m_chestList中实际的index
            var newIdx_ = tempIdx >= count ? count - 1 : tempIdx; //此处是防止越界导致报错

            if (SelectedIdx == newIdx_)
            {
                return;
            }

            if (0 <= SelectedIdx && SelectedIdx < m_itemWrappers.Length)
            {
                // inverse last one
                m_chestList[SelectedIdx].mChestIcon.transform.localScale = Vector3.one;
            }
            SelectedIdx = newIdx_;
            m_chestList[SelectedIdx].mChestIcon.transform.localScale = R_ZOOM_SCALE;
            RefreshChestAndKeyDesc(false, ENUM_CHEST_VIEW_TYPE.E_CHEST);
            RefreshFloatView();
        }
    }

    /// <summary>
    /// Only acts for a valid selection of a limited-time chest. When the time reaches zero, both
    /// count labels show zero chests and the timer label is hidden. Otherwise the timer shows the
    /// formatted remaining time.
    /// </summary>
    public void OnSecondEvent(int ts)
    {
        if (this.SelectedIdx < 0 || null == this.m_itemWrappers || this.m_itemWrappers.Length <= this.SelectedIdx)
        {
            return;
        }

        var selectChestInfo = this.SelectedChestWrapperInfo;
        if (!selectChestInfo.IsLimitedTime())
        {
            return;
        }

        long leftTime = selectChestInfo.GetLeftTime();
        if (0 == leftTime)
        {
            m_chestNumLbl.text = freeChestNumLbl.text = Utils.XLAT("event_season_pass_chest_count", 0, 0);
            NGUITools.SetActive(this.m_limitedTimechestLeftTimeTxt.gameObject, false);
            return;
        }

        m_limitedTimechestLeftTimeTxt.text = Utils.XLAT(
               "event_season_pass_availability_remain",
                0,
                Utils.FormatTime(
                    leftTime,
                    false,
                    false,
                    true
                )
            );
    }

    /// <summary>
    /// Hides both bottom roots and the float view as soon as a drag starts.
    /// </summary>
    private void OnScrollViewStart()
    {
        NGUITools.SetActive(mBottomRoot, false);
        HideBottomFreeBtnRoot();
        HideFloatingView();
    }

    /// <summary>
    /// Restores the bottom root that matches the current style, replaying the free tab tween, and
    /// re-evaluates the float view.
    /// </summary>
    private void OnScrollViewStop()
    {
        if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style)
        {
            NGUITools.SetActive(mBottomRoot, true);
        }
        else if (ENUM_BOTTOM_BTN_STYLE.EFREE == _style)
        {
            ShowBottomFreeBtnRoot();
        }

        RefreshFloatView();
    }

    /// <summary>
    /// Scales each icon by its horizontal distance from the panel centre. The centre is the
    /// midpoint of world corners 0 and 2 (opposite corners), and both points are converted into
    /// panel space. The ratio is linear and clamped at 1: a distance of 0 gives 1.2, 75 gives 1.1
    /// on x and y, and 150 or more gives 1. z stays at 1.
    /// </summary>
    private void OnScrollViewDargging()
    {
        for (var i = 0; i < m_chestList.Count; i++)
        {
            var chestInfo = this.m_chestList[i];
            var localPanelTransform = m_scrollView.panel.cachedTransform;
            var panelBasePoses = m_scrollView.panel.worldCorners;
            var panelBasePos = (panelBasePoses[2] + panelBasePoses[0]) * 0.5f;
            var chestPos = localPanelTransform.InverseTransformPoint(chestInfo.transform.position);
            var panelBaseLocalPos = localPanelTransform.InverseTransformPoint(panelBasePos);
            var deltaPos = chestPos - panelBaseLocalPos;

            var deltaDis = Mathf.Abs(deltaPos.x);
            var sigmoid = Mathf.Min(deltaDis / 150.0f, 1.0f);
            var scale = Vector3.Lerp(R_ZOOM_SCALE, Vector3.one, sigmoid);

            chestInfo.mChestIcon.transform.localScale = scale;
        }
    }

    /// <summary>
    /// Tapping the chest that is already selected counts as a single open and returns true. A tap
    /// on any other chest returns false and does nothing here.
    /// </summary>
    private bool OnChestTouchedByFinger(int index_, long chestInternalId_)
    {
        if (SelectedIdx == index_)
        {
            OnOneWishClicked();
            return true;
        }

        return false;
    }

    /// <summary>
    /// With no selection or hide_ set, the count, name and key widgets are hidden and nothing else
    /// changes. Otherwise the view type chooses which labels to refresh (E_ALL refreshes both
    /// sets). The bottom controls are then rebuilt for the current style, and the get-more key
    /// buttons are shown only when the key has a store package.
    /// </summary>
    private void RefreshChestAndKeyDesc(bool hide_, ENUM_CHEST_VIEW_TYPE isChestView)
    {
        if (-1 == SelectedIdx || hide_)
        {
            NGUITools.SetActive(m_chestNumLbl.gameObject, false);
            NGUITools.SetActive(freeChestNumLbl.gameObject, false);
            NGUITools.SetActive(m_chestNameLbl.gameObject, false);
            NGUITools.SetActive(consumeItemIconTexture.gameObject, false);
            NGUITools.SetActive(freeConsumeItemIconTexture.gameObject, false);
            NGUITools.SetActive(consumeItemCountLabel.gameObject, false);
            NGUITools.SetActive(freeConsumeItemCountLabel.gameObject, false);
            return;
        }

        var item = SelectedChestWrapperInfo;
        Action refreshChestView = () =>
        {
            if (item != null)
            {
                m_chestNameLbl.text = item.m_chestInfo.LocName;
            }
            // An empty label is shown when the chest count is zero, rather than a zero count.
            m_chestNumLbl.text = freeChestNumLbl.text = (item != null && item.m_chestCount != 0) ? Utils.XLAT("event_season_pass_chest_count", 0, item.m_chestCount) : string.Empty;
            consumeItemCountLabel.text = freeConsumeItemCountLabel.text = item != null ? item.m_keyCount.ToString() : "0";
            if (item != null)
            {
                BuilderFactory.Instance.Build(consumeItemIconTexture, item.m_keyInfo.ImagePath, null, true, false);
                BuilderFactory.Instance.Build(freeConsumeItemIconTexture, item.m_keyInfo.ImagePath, null, true, false);
            }
        };

        Action refreshRewardView = () =>
        {
            m_rewardConsumeKeyCountLabel.text = consumeItemCountLabel.text = freeConsumeItemCountLabel.text = item != null ? item.m_keyCount.ToString() : "0";
            m_rewardConsumeChestCountlbl.text = item != null ? item.m_chestCount.ToString() : "0";
            if (item != null)
            {
                BuilderFactory.Instance.Build(consumeItemIconTexture, item.m_keyInfo.ImagePath, null, true, false);
                BuilderFactory.Instance.Build(freeConsumeItemIconTexture, item.m_keyInfo.ImagePath, null, true, false);
                BuilderFactory.Instance.Build(m_rewardConsumeChestIconTex, item.m_chestInfo.ImagePath, null, true, false);
                BuilderFactory.Instance.Build(m_rewardConsumeKeyIconTexture, item.m_keyInfo.ImagePath, null, true, false);
            }
        };

        if (isChestView == ENUM_CHEST_VIEW_TYPE.E_CHEST)
        {
            refreshChestView();
        }
        else if (isChestView == ENUM_CHEST_VIEW_TYPE.E_REWARD)
        {
            refreshRewardView();
        }
        else
        {
            refreshChestView();
            refreshRewardView();
        }

        if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style)
        {
            NGUITools.SetActive(mBottomRoot, true);
            HideBottomFreeBtnRoot();
            RefreshBottomPayBtn();
        }
        else
        {
            NGUITools.SetActive(mBottomRoot, false);
            // In the reward view, the free root is shown without replaying the tab tween.
            if (isChestView == ENUM_CHEST_VIEW_TYPE.E_REWARD)
            {
                ShowBottomFreeBtnRoot(false);
            }
            else
            {
                ShowBottomFreeBtnRoot();
            }
			
            // Chest selection resets the tab to 0. Other view types refresh the free buttons for
            // the tab that is already selected.
            if (isChestView == ENUM_CHEST_VIEW_TYPE.E_CHEST)
            {
				freeBtnTab.SelectedIndex = 0;
			}
			else
			{
				RefreshBottomFreeBtn();
			}
        }
        if (!IsKeyCanBuy(item))
        {
            NGUITools.SetActive(m_getMoreConsumeItemBtn.gameObject, false);
            NGUITools.SetActive(m_rewardGetMoreKeyBtn.gameObject, false);
            NGUITools.SetActive(freeGetMoreConsumeItemBtn.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(m_getMoreConsumeItemBtn.gameObject, true);
            NGUITools.SetActive(m_rewardGetMoreKeyBtn.gameObject, true);
            NGUITools.SetActive(freeGetMoreConsumeItemBtn.gameObject, true);
        }
    }

    /// <summary>
    /// Returns true when any store package's group internalId equals the key's iapID, false for a
    /// null item or no match.
    /// </summary>
    private bool IsKeyCanBuy(ItemStaticInfoHashWrapper item)
    {
        if (item == null)
        {
            return false;
        }
        var keyItem = item.m_keyInfo;
        var iapID = keyItem.iapID;
        List<IAPStorePackage> arr = IAPStorePackagePayload.Instance.GetAllPackages();
        IAPStorePackage storePackage = null;

        if (arr != null && arr.Count > 0)
        {
            for (var i = 0; i < arr.Count; i++)
            {
                if (arr[i].group.internalId == iapID)
                {
                    storePackage = arr[i];
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Caps a batch at 10. Pay style and free tab 0 use keys, so the cap is min(10, keys, chests);
    /// free tab 1 ignores keys. Example: 3 keys and 25 chests give 3 on the key tab and 10 on the
    /// free tab.
    /// </summary>
    private long GetMaxWishCount(long keyCount_, long chestCount_)
    {
        long maxCount = 0L;
        if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style ||
            (ENUM_BOTTOM_BTN_STYLE.EFREE == _style && freeBtnTab.SelectedIndex == 0))
        {
            maxCount = Math.Min(10, Math.Min(keyCount_, chestCount_));
        }
        else
        {
            maxCount = Math.Min(10, chestCount_);
        }
        return maxCount;
    }
    /// <summary>
    /// A count of 0 tells wishJudging to use GetMaxWishCount instead of a fixed count.
    /// </summary>
    private void OnTenWishClicked()
    {
        ItemStaticInfoHashWrapper item = SelectedChestWrapperInfo;
        isFreeOpen = true;
        wishJudging(item, 0);
    }

    private void OnOneWishClicked()
    {
        ItemStaticInfoHashWrapper item = SelectedChestWrapperInfo;
        isFreeOpen = true;
        wishJudging(item, 1);
    }

    private void OnTabSelected(int idx)
    {
        if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style)
        {
            return;
        }

        RefreshBottomFreeBtn();
    }

    /// <summary>
    /// The tip shows the remaining-purchase count for current-season chests, shows nothing for
    /// other seasons, and shows the count when nothing is selected. With more than one chest
    /// openable, the multi-open grid is shown with that count; otherwise only wishOneBtn2 is shown.
    /// </summary>
    private void RefreshBottomPayBtn()
    {
        ItemStaticInfoHashWrapper item = SelectedChestWrapperInfo;
        if (item != null)
        {
            if (SeasonTicketManager.Instance.IsChestBelongCurSeason(item.m_chestInfo))
            {
                openTipsTxt.text = Utils.XLAT("event_season_pass_chest_open_more_button", 0, _openTipsNum);
            }
            else
            {
                openTipsTxt.text = string.Empty;
            }
        }
        else
        {
            openTipsTxt.text = Utils.XLAT("event_season_pass_chest_open_more_button", 0, _openTipsNum);
        }

        wishOneLabel.text = Utils.XLAT("event_season_pass_open_chest_1_button");
        wishOneLabel2.text = Utils.XLAT("event_season_pass_open_chest_1_button");

        long maxWishCount = item != null ? GetMaxWishCount(item.m_keyCount, item.m_chestCount) : 0;
        if (maxWishCount > 1)
        {
            wishTenLabel.text = Utils.XLAT("event_season_pass_open_chest_2_button", 0, maxWishCount);
            NGUITools.SetActive(wishOneBtn2.gameObject, false);
            m_wishBtnsGrid.Reposition();
            NGUITools.SetActive(m_wishBtnsGrid.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(wishOneBtn2.gameObject, true);
            NGUITools.SetActive(m_wishBtnsGrid.gameObject, false);
            m_wishBtnsGrid.Reposition();
        }
    }

    /// <summary>
    /// On the free tab, the description tip appears only until the first open after entering
    /// (isFreeOpen), and the key consume button is hidden because no key is spent. On the key tab,
    /// the tip follows the same season rule as the pay layout and the consume button is shown. The
    /// multi-open label then depends on the tab, with a single button when at most one chest can be
    /// opened.
    /// </summary>
    private void RefreshBottomFreeBtn()
    {
        ItemStaticInfoHashWrapper item = SelectedChestWrapperInfo;

        ENUM_BOTTOM_BTN_FREE_STYLE style = (ENUM_BOTTOM_BTN_FREE_STYLE)freeBtnTab.SelectedIndex;
        if (ENUM_BOTTOM_BTN_FREE_STYLE.EFREE == style)
        {
            if (!isFreeOpen)
            {
                freeOpenTipsTxt.text = Utils.XLAT("event_season_pass_chest_open_free_description");
            }
            else
            {
                freeOpenTipsTxt.text = string.Empty;
            }
            freeWishOneLabel.text = freeWishOneLabel2.text = Utils.XLAT("event_season_pass_chest_open_free_once_button");
            NGUITools.SetActive(freeConsumeItemBtn.gameObject, false);
            BtnAndTipsTable.Reposition();
        }
        else
        {
            if (item != null)
            {
                if (SeasonTicketManager.Instance.IsChestBelongCurSeason(item.m_chestInfo))
                {
                    freeOpenTipsTxt.text = Utils.XLAT("event_season_pass_chest_open_more_button", 0, _openTipsNum);
                }
                else
                {
                    freeOpenTipsTxt.text = string.Empty;
                }
            }
            else
            {
                freeOpenTipsTxt.text = Utils.XLAT("event_season_pass_chest_open_more_button", 0, _openTipsNum);
            }
            freeWishOneLabel.text = freeWishOneLabel2.text = Utils.XLAT("event_season_pass_open_chest_1_button");
            NGUITools.SetActive(freeConsumeItemBtn.gameObject, true);
            BtnAndTipsTable.Reposition();
        }

        long maxWishCount = item != null ? GetMaxWishCount(item.m_keyCount, item.m_chestCount) : 0;
        if (freeBtnTab.SelectedIndex == 1 && maxWishCount > 1)
        {
            freeWishTenLabel.text = Utils.XLAT("event_season_pass_chest_open_free_variable_button", 0, maxWishCount);
            NGUITools.SetActive(freeWishOneBtn2.gameObject, false);
            freeWishBtnsGrid.Reposition();
            NGUITools.SetActive(freeWishBtnsGrid.gameObject, true);
        }
        else if (freeBtnTab.SelectedIndex == 0 && maxWishCount > 1)
        {
            freeWishTenLabel.text = Utils.XLAT("event_season_pass_open_chest_2_button", 0, maxWishCount);
            NGUITools.SetActive(freeWishOneBtn2.gameObject, false);
            freeWishBtnsGrid.Reposition();
            NGUITools.SetActive(freeWishBtnsGrid.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(freeWishOneBtn2.gameObject, true);
            NGUITools.SetActive(freeWishBtnsGrid.gameObject, false);
            freeWishBtnsGrid.Reposition();
        }
    }

    /// <summary>
    /// Makes no change when nothing is selected.
    /// </summary>
    private void RefreshFloatView()
    {
        ItemStaticInfoHashWrapper item = SelectedChestWrapperInfo;
        if (item == null)
        {
            return;
        }

        NGUITools.SetActive(_floatView.gameObject, SeasonTicketManager.Instance.IsChestBelongCurSeason(item.m_chestInfo));
    }

    private void HideFloatingView()
    {
        NGUITools.SetActive(_floatView.gameObject, false);
    }

    /// <summary>
    /// The tween is rewound first so each show starts from the beginning. With isShowFreeBtnTab
    /// false, the tween is left disabled at its starting state.
    /// </summary>
    private void ShowBottomFreeBtnRoot(bool isShowFreeBtnTab = true)
    {
        NGUITools.SetActive(freeBottomRoot, true);
        freeTabShowTween.ResetToBeginning();
        freeTabShowTween.enabled = isShowFreeBtnTab;
        if (isShowFreeBtnTab)
        {
            freeTabShowTween.PlayForward();
        }
    }

    /// <summary>
    /// Rewinds before deactivating, so the next show does not resume from the middle of the tween.
    /// </summary>
    private void HideBottomFreeBtnRoot()
    {
        freeTabShowTween.ResetToBeginning();
        NGUITools.SetActive(freeBottomRoot, false);
    }

    /// <summary>
    /// Purchases still needed to reach the next threshold: ceil(p / period) * period + mod - p.
    /// With p 7, period 5 and mod 0, this is 10 - 7 = 3; with mod 2 it is 5; with p 10 it is 0. A
    /// missing stat counts as 0 purchases, and a period of 0 returns 0 before dividing. The 1.0
    /// factor forces floating-point division so Ceiling can round up.
    /// </summary>
    private long GetOpenTipsCount()
    {
        DB.StatsData purchaseTime = DBManager.inst.DB_Stats.Get("season_ticket_bought_times");
        long purchaseTimes = 0;
        if (purchaseTime != null)
        {
            purchaseTimes = purchaseTime.count;
        }

        var periodCount = ConfigManager.inst.DB_GameConfig.GetLongValue("honor_pass_treasure_special_reward_group_period", 0);
        if (periodCount == 0)
        {
            return 0;
        }

        var modLast = ConfigManager.inst.DB_GameConfig.GetLongValue("honor_pass_treasure_special_reward_group_mod", 0);
        return (long)(Math.Ceiling(1.0 * purchaseTimes / periodCount) * periodCount + modLast) - purchaseTimes;
    }

    /// <summary>
    /// A null item shows the insufficient-chest toast. On the wish path, nothing happens unless
    /// Tell_OnWishClicked has a subscriber; if one does, it plays the sound, switches to the
    /// animation state and sends the compose id for the current tab. m_dropInfos is cleared so that
    /// older rewards are not replayed before the new result arrives. Every other outcome that is
    /// not get-more shows the same toast.
    /// </summary>
    private void wishJudging(ItemStaticInfoHashWrapper item, int forceCount_)
    {
        if (item == null)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_season_pass_insufficient_chest"), null, 3f);
            return;
        }

        if (ENUM_BUTTON_PRESS_TYPE.E_WISH == GetWishOrGetMore(item))
        {
            if (null != Tell_OnWishClicked)
            {
                AudioManager.Instance.PlaySound("sfx_season_ticket_chest_open", false);
                PrepareForOpenChest(ENUM_BOTTOM_BTN_SHOW_STATUS.EPlayingAnimation);
                if (ENUM_BOTTOM_BTN_STYLE.EFREE == _style && freeBtnTab.SelectedIndex == 1)
                {
                    Tell_OnWishClicked(item.m_composeId2, forceCount_ == 0 ? GetMaxWishCount(item.m_keyCount, item.m_chestCount) : forceCount_);
                }
                else
                {
                    Tell_OnWishClicked(item.m_composeId1, forceCount_ == 0 ? GetMaxWishCount(item.m_keyCount, item.m_chestCount) : forceCount_);
                }
                m_dropInfos = null;
            }
        }
        else if (ENUM_BUTTON_PRESS_TYPE.E_GETMORE_CHEST == GetWishOrGetMore(item))
        {
            if (null != Tell_GetMoreChest)
            {
                Tell_GetMoreChest(item.m_chestInfo.internalId, false);
            }
        }
        else if (ENUM_BUTTON_PRESS_TYPE.E_GETMORE_KEY == GetWishOrGetMore(item))
        {
            if (null != Tell_GetMoreKey)
            {
                Tell_GetMoreKey(item.m_keyInfo.internalId, true);
            }
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_season_pass_insufficient_chest"), null, 3f);
        }
    }

    /// <summary>
    /// Looks up the chest's item config. An empty or whitespace Param2 opens the current rewards
    /// popup, and any other value opens the old rewards popup. Both popups receive the chest id.
    /// </summary>
    public void OnChestDetailClicked()
    {
        if (SelectedChestWrapperInfo == null)
        {
            return;
        }
        long itemId = SelectedChestWrapperInfo.m_chestInfo.internalId;
        ItemStaticInfo chestItem = ConfigManager.inst.DB_Items.GetItem(itemId);
        string param2 = chestItem.Param2;
        if (string.IsNullOrEmpty(param2) || param2.IsNullOrWhiteSpace())
        {
            UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketRewardDetailsPopup", new SeasonTicketRewardDetailsPopup.OpenParameter()
            {
                m_chestInternalID = itemId,
            });
        }
        else
        {
            UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketOldRewardDetailsPopup", new SeasonTicketOldRewardDetailsPopup.OpenParameter()
            {
                m_chestInternalID = itemId,
            });
        }
    }

    #endregion

    /// <summary>
    /// Layout states passed to PrepareForOpenChest.
    /// </summary>
    private enum ENUM_BOTTOM_BTN_SHOW_STATUS
    {
        EPlayingAnimation,
        ERewardView,
        ERewardOnlyOneView,
        EChestView
    }

    /// <summary>
    /// EPlayingAnimation keeps only the selected chest visible, showing its closed icon, and hides
    /// the bottoms, detail button and counts while keeping the name. ERewardView shows the style's
    /// bottom root without the tab tween and hides the counts and consume buttons. EChestView
    /// re-enables all chests and these widgets.
    /// </summary>
    private void PrepareForOpenChest(ENUM_BOTTOM_BTN_SHOW_STATUS status_)
    {
        if (ENUM_BOTTOM_BTN_SHOW_STATUS.EPlayingAnimation == status_)
        {
            NGUITools.SetActive(m_rewardRoot, false);
            NGUITools.SetActive(m_chestRoot, true);
            foreach (var item in m_chestList)
            {
                if (item.mIndex == SelectedIdx)
                {
                    NGUITools.SetActive(item.gameObject, true);
                    NGUITools.SetActive(item.mChestIcon.gameObject, true);
                    NGUITools.SetActive(item.mChestOpenIcon.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(item.gameObject, false);
                }
            }
            NGUITools.SetActive(mBottomRoot, false);
            HideBottomFreeBtnRoot();

            NGUITools.SetActive(m_detailTexBtn.gameObject, false);
            NGUITools.SetActive(m_chestNumLbl.gameObject, false);
            NGUITools.SetActive(freeChestNumLbl.gameObject, false);
            NGUITools.SetActive(m_chestNameLbl.gameObject, true);
        }
        else if (ENUM_BOTTOM_BTN_SHOW_STATUS.ERewardView == status_)
        {
            if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style)
            {
                NGUITools.SetActive(mBottomRoot, true);
            }
            else
            {
                ShowBottomFreeBtnRoot(false);
            }
            NGUITools.SetActive(m_chestNumLbl.gameObject, false);
            NGUITools.SetActive(freeChestNumLbl.gameObject, false);
            NGUITools.SetActive(mConsumeItemBtn.gameObject, false);
            NGUITools.SetActive(freeConsumeItemBtn.gameObject, false);
            if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style)
            {
                m_wishBtnsGrid.Reposition();
            }
            else
            {
                freeWishBtnsGrid.Reposition();
            }
        }
        else if (ENUM_BOTTOM_BTN_SHOW_STATUS.EChestView == status_)
        {
            foreach (var item in m_chestList)
            {
                NGUITools.SetActive(item.gameObject, true);
            }
            NGUITools.SetActive(m_chestNumLbl.gameObject, true);
            NGUITools.SetActive(mConsumeItemBtn.gameObject, true);
            NGUITools.SetActive(freeChestNumLbl.gameObject, true);
            NGUITools.SetActive(freeConsumeItemBtn.gameObject, true);
            if (ENUM_BOTTOM_BTN_STYLE.EPAY == _style)
            {
                NGUITools.SetActive(mBottomRoot, true);
            }
            else
            {
                ShowBottomFreeBtnRoot();
            }

            NGUITools.SetActive(m_detailTexBtn.gameObject, true);
            NGUITools.SetActive(m_chestNameLbl.gameObject, true);
        }
    }

    /// <summary>
    /// Deactivates and then reactivates the effect, so it gets a fresh enable even if it was
    /// already active.
    /// </summary>
    private void PlayOpenChestEffect()
    {
        NGUITools.SetActive(m_openChestEffect, false);
        NGUITools.SetActive(m_openChestEffect, true);
    }

    /// <summary>
    /// Has no effect until a reward info is stored. Free tab 1 uses the free animation controller
    /// with true; every other case uses the normal controller with false.
    /// </summary>
    public void PlayShowRewardAnimaition()
    {
        if (null != m_dropInfos)
        {
            if (ENUM_BOTTOM_BTN_STYLE.EFREE == _style && freeBtnTab.SelectedIndex == 1)
            {
                m_freeRewardAniCtrl.SetData(m_dropInfos, true);
                m_freeRewardAniCtrl.PlayRewardAnimation();
            }
            else
            {
                m_rewardAniCtrl.SetData(m_dropInfos, false);
                m_rewardAniCtrl.PlayRewardAnimation();
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// With isOnlyOne_ true, the reward list is hidden and the chest root stays visible, and the
    /// animation roots are not reset. Otherwise the list replaces the chest root. The table is
    /// repositioned before each item refreshes its position, and the scroll view is reset last.
    /// </summary>
    public void ShowResultUiView(bool isOnlyOne_)
    {
        ResetEffectView(isOnlyOne_);
        RefreshChestAndKeyDesc(false, ENUM_CHEST_VIEW_TYPE.E_REWARD);
        PrepareForOpenChest(ENUM_BOTTOM_BTN_SHOW_STATUS.ERewardView);
        if (null != m_dropInfos)
        {
            NGUITools.SetActive(m_rewardRoot, true);
            NGUITools.SetActive(m_rewardScrollView.gameObject, isOnlyOne_ ? false : true);
            NGUITools.SetActive(m_chestRoot, isOnlyOne_ ? true : false);
            m_rewardUiTable.Reposition();
            foreach (var itComponet in m_itemList)
            {
                itComponet.RefreshItemPos();
            }
            m_rewardScrollView.ResetPosition();
        }
        else
        {
            D.Error("show result ui but dropinfo is null");
        }
    }

    // 如果有可开的宝箱 默认展示可开的
    private ItemStaticInfoHashWrapper GetDefaultChest()
    {
        // First throws InvalidOperationException when no wrapper has a chest count above zero.
        var tempArr = m_itemWrappers.Where(e => e.m_chestCount > 0).ToArray();
        return tempArr.First();
    }

    /// <summary>
    /// Keys and chests both present gives E_WISH. Zero chests gives E_NONE. Chests without keys
    /// gives E_WISH on free tab 1, where no key is spent, and E_GETMORE_KEY otherwise. Example: 0
    /// keys and 3 chests in pay style gives E_GETMORE_KEY.
    /// </summary>
    private ENUM_BUTTON_PRESS_TYPE GetWishOrGetMore(ItemStaticInfoHashWrapper item_)
    {
        if (item_.m_keyCount != 0 && item_.m_chestCount != 0)
        {
            return ENUM_BUTTON_PRESS_TYPE.E_WISH;
        }
        else if (item_.m_chestCount == 0)
        {
            if (ENUM_BOTTOM_BTN_STYLE.EFREE == _style && freeBtnTab.SelectedIndex == 1 ||
                item_.m_chestInfo.iapID == 0)
            {
                return ENUM_BUTTON_PRESS_TYPE.E_NONE;
            }
            else
            {
                return ENUM_BUTTON_PRESS_TYPE.E_NONE;
            }
        }
        else
        {
            if (ENUM_BOTTOM_BTN_STYLE.EFREE == _style && freeBtnTab.SelectedIndex == 1)
            {
                return ENUM_BUTTON_PRESS_TYPE.E_WISH;
            }
            else
            {
                return ENUM_BUTTON_PRESS_TYPE.E_GETMORE_KEY;
            }
        }
    }

    /// <summary>
    /// Shared by all three get-more key buttons. It opens the store for the selected chest's key
    /// iapID.
    /// </summary>
    private void OnGetMoreKeyClicked()
    {
        if (SelectedIdx == -1)
        {
            return;
        }
        if (SelectedChestWrapperInfo == null)
        {
            return;
        }

        var keyItemInfo = SelectedChestWrapperInfo.m_keyInfo;
        AvalonArtifactManager.ShowIAPByGroupID(keyItemInfo.iapID);
    }

    /// <summary>
    /// In the reward view, it rebuilds the chest view, and ResetChestView reselects the chest that
    /// was just opened. Otherwise it raises Tell_BackDlg. Either way isFreeOpen is cleared, so the
    /// free-tab description tip shows again.
    /// </summary>
    public void OnBackClicked()
    {
        if (m_isReardView)
        {
            NGUITools.SetActive(m_rewardRoot, false);
            ResetData(null);
        }
        else
        {
            if (Tell_BackDlg != null)
            {
                Tell_BackDlg();
            }
        }
        isFreeOpen = false;
    }

    private void SetBottom(ItemStaticInfo consumeItem, FortuneHeraldData fortuneHeraldData, bool bigReward)
    {

    }
}
