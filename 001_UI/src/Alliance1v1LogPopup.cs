/*
 * Shows a popup of alliance battle report mail, with toggles that switch between the AVA and
 * AVA_MATCH mail categories. On show, CheckDefault picks the starting toggle and filter from the
 * parameter. SwitchType then asks the mail controller for that category's list, and SetMailList
 * initialises it. The init callback subscribes to the list's add, remove and update events and
 * copies its filtered mail into displayList. displayList drives a UIWrapContent whose indices run
 * from 0 down to one minus the count, and Update watches drag overscroll to fetch further pages.
 * An editor panel keeps the selected display indices for batch receiving, marking read and
 * deleting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;


public class Alliance1v1LogPopup : Popup
{
    /// <summary>
    /// Opening options. category chooses the starting toggle in CheckDefault. filterMailType
    /// becomes the mail type filter, which only takes effect for categories that MailMergeUtils
    /// reports as filterable.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public MailCategory category = MailCategory.AVA;
        public MailType filterMailType = MailType.NONE;
    }
    public UILabel titleLabel;
    public UIToggle[] toggles;
    public UIButton composeBtn;
    /// <summary>
    /// Tabs whose unread counts UpdateMessageCount refreshes; a Favorite tab is skipped there.
    /// </summary>
    public List<MailTabEntry> tabList;
    /// <summary>
    /// Recycling row container whose item indices are zero or negative, so displayList entry n is
    /// shown at wrap index -n.
    /// </summary>
    public UIWrapContent wc;
    public UIScrollView scrollView;
    public PageTabsMonitor pageTabsMonitor;
    public GameObject loadMoreSymbol;
    public UILabel loadingTip;
    public MailNoItemDisplay noItem;

    /// <summary>
    /// LoadedCount captured when a page request starts; OnLoadMoreMail compares against it to tell
    /// whether the reply added anything.
    /// </summary>
    private int prevMailCount = 0; 
    /// <summary>
    /// The list being shown. Its events are subscribed only while it is current, and
    /// ClearCurrentMailList detaches them and clears its filter.
    /// </summary>
    private MailList _currentMailList;
    private MailController controller;
    /// <summary>
    /// Armed when the user drags far enough past the content's end; Update consumes it to start one
    /// page request.
    /// </summary>
    private bool shouldLoadMore = false;
    /// <summary>
    /// Category at the moment a page request began, so OnLoadMoreMail can ignore a reply that
    /// arrives after the shown list has changed category.
    /// </summary>
    private MailCategory loadingMailCategory;
    private Parameter _parameter;
    /// <summary>
    /// Maps toggle GameObject names to categories. A toggle with any other name is ignored by
    /// SwitchType and CheckDefault.
    /// </summary>
    private Dictionary<string, MailCategory> _toggleToTypeMap = new Dictionary<string, MailCategory>();
    /// <summary>
    /// Filtered copy of the current list's mail, rebuilt by Refresh, AfterMailAdded,
    /// OnSelectAllBtnClicked and the init callback; selectIndex values index into it.
    /// </summary>
    private List<AbstractMailEntry> displayList = new List<AbstractMailEntry>();

    private Coroutine loadMoreCoroutine;
    /// <summary>
    /// True from the start of a page request until OnLoadMoreMail handles the reply for the same
    /// category; it blocks overlapping requests.
    /// </summary>
    private bool isLoadingMore;
    /// <summary>
    /// Set when a page request returns no new mail. It stops further requests and changes the drag
    /// tip text until SetMailList resets it.
    /// </summary>
    private bool noMoreMail;

    //for editor
    public GameObject editor;
    public UISprite selectAllIcon;
    public UILabel editorSelectedCoutLabel1;
    public UILabel editorSelectedCoutLabel2;
    public UILabel editorSelectedCoutLabel3;

    /// <summary>
    /// Indices into displayList of the rows ticked in the editor. Hiding the editor clears them,
    /// and Refresh hides the editor, so a full rebuild drops old indices.
    /// </summary>
    private List<int> selectIndex = new List<int>();
    /// <summary>
    /// Every row component InitItem has bound, kept so selection changes and refreshes reach rows
    /// that are currently off screen as well.
    /// </summary>
    private List<MailListRender> allMailListRenders = new List<MailListRender>();
    /// <summary>
    /// Requested mail type filter; GetFilterMailType reports NONE instead whenever the current
    /// category is not filterable.
    /// </summary>
    private MailType _filterMailType = MailType.NONE;
    private void InitUI()
    {
        wc.SortBasedOnScrollMovement(true);
        wc.WrapContent();
    }

    private void InitTopToggoles()
    {
        // Keys are matched against toggle GameObject names. Dictionary.Add throws on a duplicate
        // key, so this must run only once per instance.
        _toggleToTypeMap.Add("AVA", MailCategory.AVA);
        _toggleToTypeMap.Add("AVA_MATCH", MailCategory.AVA_MATCH);
    }

    private void InitEvts()
    {
        // Every change of any toggle, on or off, calls SwitchType, which then reads the active
        // toggle of group 2 itself.
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].onChange.Add(new EventDelegate(SwitchType));
        }
        wc.onInitializeItem += InitItem;

        // Removing before adding keeps each handler subscribed once, even if the popup is shown
        // again while the same list is current.
        if (_currentMailList != null)
        {
            //mail events
            _currentMailList.mailAdded -= OnMailAdded;
            _currentMailList.mailRemoved -= OnMailRemoved;
            _currentMailList.mailUpdate -= OnMailUpdate;

            _currentMailList.mailAdded += OnMailAdded;
            _currentMailList.mailRemoved += OnMailRemoved;
            _currentMailList.mailUpdate += OnMailUpdate;
        }
    }

    private void RemoveEvts()
    {
        // This clears every onChange delegate on the toggles, not only the SwitchType one added in
        // InitEvts.
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].onChange.Clear();
        }
        ClearCurrentMailList();
        wc.onInitializeItem -= InitItem;
        // Without this, a pending delayed page request would still fire after the popup is hidden.
        if (loadMoreCoroutine != null)
        {
            Utils.StopCoroutine(loadMoreCoroutine);
        }
    }

    /// <summary>
    /// Binds a recycled row to displayList. The wrap content passes non-positive real indices, so
    /// negating them gives the list position. For example, with 5 mails minIndex is -4, positions 0
    /// to 4 are bound, and anything else is hidden, including the spare slot when the list holds
    /// zero or one mail.
    /// </summary>
    private void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        realIndex = -realIndex;
        if (displayList != null && displayList.Count > 0 && realIndex < displayList.Count && realIndex <= -wc.minIndex && realIndex > -1)
        {
            go.SetActive(true);
            MailListRender tmpRender = go.GetComponent<MailListRender>();

            AbstractMailEntry itemMail = displayList[realIndex];

            tmpRender.controller = controller;
            // The last argument is true only when the shown list is the Favorite category.
            tmpRender.SetMailEntry(itemMail, _filterMailType, _currentMailList != null && _currentMailList.MailCategory == MailCategory.Favorite);
            MailRenderData data = new MailRenderData();
            data.mail = displayList[realIndex];
            data.realIndex = realIndex;
            tmpRender.data = data;
            // Selection is restored from selectIndex, so a tick survives its row being recycled
            // while scrolling.
            data.isSelected = selectIndex.Contains(realIndex);
            tmpRender.Show();
            // Subscribes once per row component; a recycled row already carries the handler.
            if (tmpRender.EditorClick == null)
            {
                tmpRender.EditorClick += OnRenderClick;
            }
            if (allMailListRenders.Contains(tmpRender) == false)
            {
                allMailListRenders.Add(tmpRender);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Tick callback from a row: data.isSelected decides whether its index is added to or removed
    /// from selectIndex, and the editor is then shown with the new count.
    /// </summary>
    void OnRenderClick(MailRenderData data)
    {
        RewardsCollectionAnimator.Instance.Clear();
        if (data.isSelected)
        {
            this.selectIndex.Add(data.realIndex);
        }
        else
        {
            this.selectIndex.Remove(data.realIndex);
        }
        ShowEditor();
    }

    /// <summary>
    /// Resizes the wrap content to the current displayList without refiltering it, using the same
    /// range rule as Refresh.
    /// </summary>
    public void AddMail()
    {
        if (displayList.Count > 1)
        {
            wc.maxIndex = 0;
            wc.minIndex = -displayList.Count + 1;
        }
        else
        {
            wc.minIndex = -1;
            wc.maxIndex = 0;
        }
        wc.WrapContent();
    }

    /// <summary>
    /// Moderators first pick a mail type in a popup; other players go straight to the compose
    /// dialog.
    /// </summary>
    void OnComposeBtnClicked()
    {
        if (PlayerData.inst.moderatorInfo.IsModerator)
        {
            UIManager.inst.OpenPopup("mail/MailTypePopup", null);
        }
        else
        {
            UIManager.inst.OpenDlg("Mail/MailComposeDlg", (UI.Dialog.DialogParameter)null, true, true, true);
        }
    }

    void OnBackBtnClicked()
    {
        UIManager.inst.BackToPreDlg((Dialog.DialogParameter)null, (Dialog.DialogParameter)null);
    }

    private void OnMailCategoryChanged(MailCategory mailC)
    {
        if (mailC == MailCategory.Mod)
        {
        }
    }

    /// <summary>
    /// Hides the editor, which clears the selection. If the active toggle maps to a category other
    /// than the shown list's, it resets paging state and requests that category's list, and
    /// SetMailList runs from the callback. Picking the category already shown changes nothing else.
    /// </summary>
    public void SwitchType()
    {
        HideSubViews(() =>
        {
            UIToggle current = UIToggle.GetActiveToggle(2);
            if (current != null && _toggleToTypeMap.ContainsKey(current.name))
            {
                if (_currentMailList == null || (_currentMailList != null && _toggleToTypeMap[current.name] != _currentMailList.MailCategory))
                {
                    shouldLoadMore = false;
                    noMoreMail = false;
                    loadMoreSymbol.SetActive(false);
                    loadingTip.gameObject.SetActive(false);
                    controller.SetGenericCurrentList(_toggleToTypeMap[current.name], (MailList maillist) =>
                        {
                            SetMailList(maillist);
                        });
                    // This dereferences _currentMailList, which the callback above sets through
                    // SetMailList.
                    pageTabsMonitor.SetCurrentTab((int)_currentMailList.MailCategory, true);
                    OnMailCategoryChanged(_toggleToTypeMap[current.name]);
                }
            }
        });
    }

    /// <summary>
    /// Returns early for the list already shown, and for a destroyed component, which Unity's
    /// overloaded equality reports as null. Otherwise it resets paging and scroll state, detaches
    /// the old list and initialises the new one with the filter type codes. Work continues in
    /// MailListInitCallBack.
    /// </summary>
    public void SetMailList(MailList list)
    {
        if (list == _currentMailList || null == this)
            return;
        shouldLoadMore = false;
        noMoreMail = false;
        isLoadingMore = false;
        loadMoreSymbol.SetActive(false);
        loadingTip.gameObject.SetActive(false);
        scrollView.enabled = true;

        scrollView.RestrictWithinBounds(true);

        ClearCurrentMailList();
        _currentMailList = list;
        list.ForceInitialize = true;
        list.Init(MailListInitCallBack, GetFilterMailTypeList());
    }

    /// <summary>
    /// Converts the combined mail types for _filterMailType into int codes. The result is empty
    /// when MailMergeUtils returns null.
    /// </summary>
    List<int> GetFilterMailTypeList()
    {
        List<int> tempFilterMailType = new List<int>();
        var list = MailMergeUtils.GetCombineMailTypeList(_filterMailType);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                tempFilterMailType.Add((int)list[i]);
            }
        }
        return tempFilterMailType;
    }

    /// <summary>
    /// Emptiness is judged by the list's LoadedCount, not by the filtered displayList. The Message
    /// placeholder is used when no list is set.
    /// </summary>
    void CheckNoItem()
    {
        bool noItemValue = _currentMailList == null || _currentMailList.LoadedCount == 0;

        if (noItemValue)
        {
            MailCategory category = MailCategory.Message;
            if (_currentMailList != null)
            {
                category = _currentMailList.MailCategory;
            }
            noItem.Show(category);
        }
        else
        {
            noItem.Hide();
        }
    }

    /// <summary>
    /// Runs when the list's Init completes. It skips a destroyed popup, subscribes to the list
    /// once, and rebuilds displayList with the filter. It then resets scroll, tab counts and the
    /// empty placeholder.
    /// </summary>
    private void MailListInitCallBack()
    {
        if (null == this)
            return;

        if (_currentMailList != null)
        {
            //mail events
            _currentMailList.mailAdded -= OnMailAdded;
            _currentMailList.mailRemoved -= OnMailRemoved;
            _currentMailList.mailUpdate -= OnMailUpdate;

            _currentMailList.mailAdded += OnMailAdded;
            _currentMailList.mailRemoved += OnMailRemoved;
            _currentMailList.mailUpdate += OnMailUpdate;


            displayList = _currentMailList.GetMail();
            displayList = MailMergeUtils.FilterMailList(displayList, GetFilterMailType(), _currentMailList.MailCategory == MailCategory.Favorite);
        }
        UpdateMailList();
        UpdateMessageCount();

        CheckNoItem();

    }

    /// <summary>
    /// Mail added during a page load arrives one entry at a time. CancelInvoke plus a zero-delay
    /// Invoke collapses these into one AfterMailAdded call on a later frame. CancelInvoke without
    /// arguments cancels every pending Invoke on this component. Other additions trigger a full
    /// Refresh.
    /// </summary>
    void OnMailAdded(AbstractMailEntry mail, bool fromLoad)
    {
        //if the mail is add from loading maillist callback
        //the binding maillist is still unknow
        //we should check after the load callback, not here
        if (fromLoad)
        {
            CancelInvoke();
            Invoke("AfterMailAdded", .0f);
        }
        else
        {
            Refresh();
        }
    }

    /// <summary>
    /// Rebuilds displayList and the wrap range without resetting scroll or hiding the editor,
    /// unlike Refresh, so the view stays where the user pulled it.
    /// </summary>
    void AfterMailAdded()
    {
        //all the message should be loaded here
        if (_currentMailList != null)
        {
            displayList = _currentMailList.GetMail();
            displayList = MailMergeUtils.FilterMailList(displayList, GetFilterMailType(), _currentMailList.MailCategory == MailCategory.Favorite);
            if (displayList.Count > 1)
            {
                wc.maxIndex = 0;
                wc.minIndex = -displayList.Count + 1;
            }
            else
            {
                wc.minIndex = -1;
                wc.maxIndex = 0;
            }
            wc.WrapContent();
        }
        UpdateMessageCount();
    }

    private void OnNewContent()
    {
        Refresh();
    }
    /// <summary>
    /// After a removal the view is rebuilt, then one more page is requested with no callback. The
    /// filter flag is on whenever a filter type is set.
    /// </summary>
    void OnMailRemoved(AbstractMailEntry mail)
    {
        Refresh();
        if (_currentMailList != null)
        {
            _currentMailList.GetMoreMail(null, _filterMailType != MailType.NONE, true);
        }
    }

    /// <summary>
    /// Only re-renders bound rows and counts; displayList is not rebuilt for an update.
    /// </summary>
    void OnMailUpdate(AbstractMailEntry mail)
    {
        foreach (MailListRender renderer in allMailListRenders)
        {
            renderer.Refresh();
        }
        UpdateMessageCount();
    }

    /// <summary>
    /// Clears the selection and hides the editor, then runs callback synchronously.
    /// </summary>
    private void HideSubViews(Action callback)
    {

        OnHideEditorBtnClicked();

        callback();

    }

    /// <summary>
    /// Indices that now fall past the end of displayList are skipped, so a shrunk list leaves them
    /// out rather than failing.
    /// </summary>
    private List<AbstractMailEntry> GetSelectedMailEntries()
    {
        List<AbstractMailEntry> entries = new List<AbstractMailEntry>();
        for (int i = 0; i < selectIndex.Count; ++i)
        {
            if (selectIndex[i] < displayList.Count)
            {
                entries.Add(displayList[selectIndex[i]]);
            }
        }
        return entries;
    }
    private List<AbstractMailEntry> GetBatchGiftMailEntries()
    {
        List<AbstractMailEntry> entries = new List<AbstractMailEntry>();
        for (int i = 0; i < selectIndex.Count; ++i)
        {
            if (selectIndex[i] < displayList.Count)
            {
                entries.Add(displayList[selectIndex[i]]);
            }
        }
        return entries;
    }

    /// <summary>
    /// Subject of each selected row, in the order the rows were selected.
    /// </summary>
    private List<string> GetSelectedSubjects()
    {
        List<string> subjects = new List<string>();
        for (int i = 0; i < selectIndex.Count; ++i)
        {
            subjects.Add(displayList[selectIndex[i]].subject);
        }
        return subjects;
    }

    /// <summary>
    /// Adds the row's index once, then refreshes tab counts; the editor labels are not updated
    /// here.
    /// </summary>
    public void AddSelect(MailListRender select)
    {
        if (selectIndex.Contains(select.data.realIndex) == false)
        {
            selectIndex.Add(select.data.realIndex);
        }
        UpdateMessageCount();
    }

    public void RemoveSelect(MailListRender select)
    {
        if (selectIndex.Contains(select.data.realIndex))
        {
            selectIndex.Remove(select.data.realIndex);
        }
        UpdateMessageCount();
    }

    #region LOAD_MORE

    /// <summary>
    /// Pull-to-load. While dragging, the panel's constrain offset shows how far content is pulled
    /// past its bounds. A y offset below -200 arms shouldLoadMore, an offset from -200 up to 0 only
    /// shows the tip, and 0 or more disarms it. For example, -250 starts a request when none is
    /// running, more mail may exist and a list is set.
    /// </summary>
    void Update()
    {
        if (scrollView.isDragging)
        {
            if (noMoreMail)
            {
                loadingTip.text = Utils.XLAT("mail_scroll_no_more");
            }
            else
            {
                loadingTip.text = Utils.XLAT("mail_scroll_load_instruction");
            }
            Bounds b = scrollView.bounds;
            Vector3 constraint = scrollView.panel.CalculateConstrainOffset(b.min, b.max);
            // Offsets along axes the view cannot move are zeroed, so only a pull along a movable
            // axis counts.
            if (!scrollView.canMoveHorizontally) constraint.x = 0f;
            if (!scrollView.canMoveVertically) constraint.y = 0f;

            if (constraint.y < -200f)
            {
                loadingTip.gameObject.SetActive(true);
                shouldLoadMore = true;
            }
            else if (constraint.y < 0)
            {
                loadingTip.gameObject.SetActive(true);
            }
            else
            {
                loadMoreSymbol.SetActive(false);
                loadingTip.gameObject.SetActive(false);
                shouldLoadMore = false;
            }
            if (shouldLoadMore && !isLoadingMore && !noMoreMail && _currentMailList != null)
            {
                shouldLoadMore = false;
                loadMoreSymbol.SetActive(shouldLoadMore);
                isLoadingMore = true;
                loadMoreSymbol.SetActive(true);
                // Snapshot for the comparison in OnLoadMoreMail that decides whether anything
                // arrived.
                prevMailCount = _currentMailList.LoadedCount;
                // Scrolling stays off until the reply is handled, so the user cannot keep dragging
                // while a page is pending.
                scrollView.enabled = false;
                loadingMailCategory = _currentMailList.MailCategory;
                try
                {
                    //delay the request for the next mail page so it does not block the UI operation or animation.
                    loadMoreCoroutine = Utils.ExecuteInSecs(1.0f, () =>
                    {
                        // The Favorite category fetches its next page through a separate request.
                        if (loadingMailCategory == MailCategory.Favorite)
                        {
                            _currentMailList.GetMoreFavMail(OnLoadMoreMail, _filterMailType != MailType.NONE);
                        }
                        else
                        {
                            _currentMailList.GetMoreMail(OnLoadMoreMail, _filterMailType != MailType.NONE, true);
                        }
                    });
                }
                catch
                {

                }
            }
        }
    }


    /// <summary>
    /// Applies only to a reply for the category still shown. An unchanged LoadedCount marks the
    /// end: for example, 40 before and 40 after sets noMoreMail and shows the no-more text. Any
    /// exception, such as having no current list, is swallowed.
    /// </summary>
    private void OnLoadMoreMail()
    {
        try
        {
            if (loadingMailCategory == _currentMailList.MailCategory)
            {
                isLoadingMore = false;
                loadMoreSymbol.SetActive(false);
                if (_currentMailList.LoadedCount != prevMailCount)
                {
                    noMoreMail = false;
                }
                else
                {
                    noMoreMail = true;
                    loadingTip.text = Utils.XLAT("mail_scroll_no_more");
                    scrollView.enabled = true;
                    scrollView.RestrictWithinBounds(true);
                }
                scrollView.enabled = true;
            }
        }
        catch
        {

        }
    }

    #endregion

    /// <summary>
    /// Resets scroll first, then rebuilds through Refresh.
    /// </summary>
    private void UpdateMailList()
    {
        scrollView.ResetPosition();
        Refresh();

    }

    /// <summary>
    /// Sets every non-Favorite tab's unread count from the controller's list of that category. When
    /// a filter applies to the current category, tabs of filterable categories show the combined
    /// count for the filter's combine type instead.
    /// </summary>
    private void UpdateMessageCount()
    {
        foreach (MailTabEntry tab in tabList)
        {
            if (tab.type != MailCategory.Favorite)
            {
                long unreadCount = controller.GetMailListOfType(tab.type).GetUnreadedCount();
                if (GetFilterMailType() != MailType.NONE)
                {
                    if (MailMergeUtils.IsFilterMailCategory((int)tab.type))
                    {
                        unreadCount = MailMergeUtils.GetCombineMailCount(MailMergeUtils.GetMailCombineType(_filterMailType));
                    }
                }
                tab.UpdateUI(unreadCount);
            }
        }
        controller.UpdateAvaUnReadCount();

    }

    /// <summary>
    /// Comparison that places the row with the larger mailID first.
    /// </summary>
    int SortOnMailId(UnityEngine.Transform x, UnityEngine.Transform y)
    {
        AbstractMailEntry mx = x.gameObject.GetComponent<MailListRender>().mail;
        AbstractMailEntry my = y.gameObject.GetComponent<MailListRender>().mail;
        return -(int)(mx.mailID - my.mailID);
    }

    public void ShowEditor()
    {
        D.Log("show editor");
        editor.SetActive(true);

        UpdateEditor();
    }

    /// <summary>
    /// The count labels show how many selected indices still fall inside displayList. The
    /// select-all icon is lit when selectIndex holds as many entries as displayList.
    /// </summary>
    public void UpdateEditor()
    {
        int hideTotal = 0;
        List<AbstractMailEntry> selectedEntries = GetSelectedMailEntries();
        int totalselecteCount = Mathf.Max(selectedEntries.Count - hideTotal, 0);
        selectAllIcon.gameObject.SetActive(selectIndex.Count == displayList.Count);
        editorSelectedCoutLabel1.text = string.Format("({0})", totalselecteCount);
        editorSelectedCoutLabel2.text = string.Format("({0})", totalselecteCount);
    }

    /// <summary>
    /// Drops every selection and unticks every bound row, so rebuilding displayList after this
    /// never leaves stale indices.
    /// </summary>
    public void OnHideEditorBtnClicked()
    {
        selectIndex.Clear();
        foreach (MailListRender renderer in allMailListRenders)
        {
            renderer.Selected = false;
        }
        editor.SetActive(false);
    }

    /// <summary>
    /// The reward animation is built from the selection before the controller claims it. SwitchType
    /// then clears the selection, so UpdateEditor shows zero.
    /// </summary>
    public void OnReceiveAllBtnClicked()
    {
        ShowRewardAnimation(GetSelectedMailEntries());
        controller.BatchGainAttachments((int)_currentMailList.MailCategory, GetSelectedMailEntries());

        SwitchType();
        UpdateEditor();

        UpdateMessageCount();
    }

    /// <summary>
    /// Sums item counts across selected mail that can still be received. Each attachment table is
    /// turned into JSON, read back as RewardData, and its item keys are converted to ids with
    /// DB.DatabaseTools.UpdateData. For example, two mails granting 3 and 2 of the same item yield
    /// one entry of 5.
    /// </summary>
    void ShowRewardAnimation(List<AbstractMailEntry> enties)
    {
        Dictionary<long, int> itemDic = new Dictionary<long, int>();
        for (int i = 0; i < enties.Count; i++)
        {
            Hashtable attachmentTable = enties[i].data["attachment"] as Hashtable;
            if (enties[i].CanReceiveAttachment() == false)
            {
                continue;
            }
            string attachmentString = Utils.Object2Json(attachmentTable);
            RewardData reward = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<RewardData>(attachmentString);
            if (reward.item != null)
            {
                RewardsCollectionAnimator.Instance.Clear();
                foreach (var kvp in reward.item)
                {
                    long itemId = 0;
                    DB.DatabaseTools.UpdateData(kvp.Key, ref itemId);
                    int itemNum = kvp.Value;
                    if (itemDic.ContainsKey(itemId))
                    {
                        itemDic[itemId] += itemNum;
                    }
                    else
                    {
                        itemDic.Add(itemId, itemNum);
                    }
                }
            }
        }
        // The animator is cleared and filled only when some item was found, but CollectItems runs
        // in every case.
        if (itemDic.Count > 0)
        {
            RewardsCollectionAnimator.Instance.Clear();
            foreach (var tmpKV in itemDic)
            {
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(tmpKV.Key);

                ItemRewardInfo.Data animateItem = new ItemRewardInfo.Data();
                animateItem.icon = info.ImagePath;

                animateItem.count = tmpKV.Value;
                RewardsCollectionAnimator.Instance.items.Add(animateItem);
            }
        }

        RewardsCollectionAnimator.Instance.CollectItems(false);
    }

    /// <summary>
    /// Switches between selecting every index from 0 to count-1 and selecting none, judged against
    /// displayList before it is rebuilt. It then refilters, resets the wrap range and pushes the
    /// new state into every bound row. With no current list, only selectIndex and the editor
    /// change.
    /// </summary>
    public void OnSelectAllBtnClicked()
    {
        if (selectIndex.Count < displayList.Count)
        {
            selectIndex.Clear();
            for (int i = 0; i < displayList.Count; i++)
            {
                selectIndex.Add(i);
            }
        }
        else
        {
            selectIndex.Clear();
        }
        if (_currentMailList != null)
        {
            displayList = _currentMailList.GetMail();
            displayList = MailMergeUtils.FilterMailList(displayList, GetFilterMailType(), _currentMailList.MailCategory == MailCategory.Favorite);
            if (displayList.Count > 1)
            {
                wc.maxIndex = 0;
                wc.minIndex = -displayList.Count + 1;
            }
            else
            {
                wc.minIndex = -1;
                wc.maxIndex = 0;
            }
            foreach (MailListRender renderer in allMailListRenders)
            {
                renderer.data.isSelected = selectIndex.Contains(renderer.data.realIndex);
                renderer.Refresh();
            }
        }
        UpdateEditor();
    }

    /// <summary>
    /// For the Favorite category, MarkFavToMails is called with false and no confirmation. Other
    /// categories open a confirmation, and ConfirmDeleteCallBack sends the deletion.
    /// </summary>
    public void OnDeleteBtnClicked()
    {
        if (_currentMailList.MailCategory == MailCategory.Favorite)
        {
            controller.MarkFavToMails(GetSelectedMailEntries(), false, (int)_currentMailList.MailCategory, OnDeleteFavCallBack);
        }
        else
        {
            string description = I2.Loc.ScriptLocalization.Get("mail_delete_confirm", true);

            string primaryButtonText = I2.Loc.ScriptLocalization.Get("delete_mail_choice_yes", true);
            string secondaryButtonText = I2.Loc.ScriptLocalization.Get("delete_mail_choice_no", true);
            string title = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm", true);

            // Only the right button acts; the left button and close button just dismiss.
            UIManager.inst.OpenPopup("DoubleButtonPopup", new DoubleButtonPopup.Parameter
            {
                setType = DoubleButtonPopup.SetType.TYPE63,
                title = title,
                leftButtonText = secondaryButtonText,
                leftButtonClickEvent = null,
                closeButtonCallbackEvent = null,
                rightButtonText = primaryButtonText,
                rightButtonClickEvent = ConfirmDeleteCallBack,
                description = description
            });
        }
    }

    void ConfirmDeleteCallBack()
    {
        controller.DeleteMailList((int)_currentMailList.MailCategory, GetSelectedMailEntries(), OnMailDeleteCallback);
    }

    void OnDeleteFavCallBack()
    {
        Refresh();
    }

    /// <summary>
    /// When notDeleteFully is set, a notice is shown and the next page is requested only after OK.
    /// Either way GetMoreMail calls Refresh when done; the two calls differ in their third
    /// argument.
    /// </summary>
    public void OnMailDeleteCallback(bool notDeleteFully)
    {
        D.Log("OnMailDeleteCallback");
        if (notDeleteFully)
        {
            MessageBoxWith1Button.Parameter p = new MessageBoxWith1Button.Parameter();
            p.Title = Utils.XLAT("embassy_uppercase_notice");
            p.Content = Utils.XLAT("mail_delete_attachments_not_deleted_notice");
            p.Okay = I2.Loc.ScriptLocalization.Get("id_uppercase_okay", true);
            p.OkayCallback = () =>
            {
                if (_currentMailList != null)
                {
                    _currentMailList.GetMoreMail(Refresh, true, true);
                }
            };
            UIManager.inst.OpenPopup("MessageBoxWith1Button", p);
        }
        else
        {
            if (_currentMailList != null)
            {
                _currentMailList.GetMoreMail(Refresh, true, false);
            }
        }

    }

    /// <summary>
    /// Marks the selection read, then SwitchType clears it so the editor and counts reflect an
    /// empty selection.
    /// </summary>
    public void OnMarkAsReadClicked()
    {
        controller.MarkMailAsRead((int)_currentMailList.MailCategory, GetSelectedMailEntries(), true, true);

        SwitchType();
        UpdateEditor();

        UpdateMessageCount();
    }

    /// <summary>
    /// Full rebuild that does nothing when no list is set. It refilters displayList, resets wrap
    /// range, order and scroll, and clears the selection, then updates counts and the placeholder.
    /// For example, 3 mails give minIndex -2 and maxIndex 0, while 0 or 1 mail give -1 to 0 and
    /// InitItem hides slots past the list.
    /// </summary>
    public void Refresh()
    {
        if (_currentMailList != null)
        {
            displayList = _currentMailList.GetMail();
            displayList = MailMergeUtils.FilterMailList(displayList, GetFilterMailType(), _currentMailList.MailCategory == MailCategory.Favorite);
            if (displayList.Count > 1)
            {
                wc.maxIndex = 0;
                wc.minIndex = -displayList.Count + 1;
            }
            else
            {
                wc.minIndex = -1;
                wc.maxIndex = 0;
            }
            wc.SortBasedOnScrollMovement(true);
            wc.WrapContent();
            scrollView.ResetPosition();
            OnHideEditorBtnClicked();
            UpdateMessageCount();

            CheckNoItem();
        }
    }

    /// <summary>
    /// Builds the toggle map once, before any show reads it.
    /// </summary>
    public override void OnCreate(UIControler.UIParameter orgParam)
    {
        base.OnCreate(orgParam);
        InitTopToggoles();
    }
    /// <summary>
    /// Marks as startsActive only the first toggle whose category matches the parameter. Toggles
    /// before it are cleared, and those after it keep their value. With no parameter, the toggles
    /// and the filter stay unchanged.
    /// </summary>
    void CheckDefault()
    {
        if (_parameter != null)
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                UIToggle item = toggles[i];
                if (_toggleToTypeMap.ContainsKey(item.name) && _toggleToTypeMap[item.name] == _parameter.category)
                {
                    item.startsActive = true;
                    break;
                }
                else
                {
                    item.startsActive = false;
                }
            }

            _filterMailType = _parameter.filterMailType;
        }

    }

    /// <summary>
    /// The order matters: controller is set before SwitchType requests a list through it, and
    /// CheckDefault runs first so the filter and starting toggle are in place.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        InitEvts();
        InitUI();
        controller = PlayerData.inst.mail;

        _parameter = orgParam as Parameter;
        CheckDefault();
        SwitchType();

        foreach (MailListRender renderer in allMailListRenders)
        {
            renderer.Refresh();
        }

        UpdateMessageCount();

        titleLabel.text = Utils.XLAT("alliance_fight_battle_field_report_title");

    }

    /// <summary>
    /// Unsubscribes, drops the current list and stops any delayed page request.
    /// </summary>
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEvts();
    }

    /// <summary>
    /// Detaches this popup's handlers, clears the list's filter and forgets the list. It also hides
    /// every bound row and resets scroll so no old mail stays visible.
    /// </summary>
    void ClearCurrentMailList()
    {
        if (_currentMailList != null)
        {
            _currentMailList.mailAdded -= OnMailAdded;
            _currentMailList.mailRemoved -= OnMailRemoved;
            _currentMailList.mailUpdate -= OnMailUpdate;
            _currentMailList.ClearFilter();

            _currentMailList = null;
        }
        foreach (MailListRender renderer in allMailListRenders)
        {
            renderer.gameObject.SetActive(false);
        }
        scrollView.ResetPosition();
    }

    /// <summary>
    /// The stored filter applies only when a list is set and its category is filterable.
    /// </summary>
    private MailType GetFilterMailType()
    {
        if (_currentMailList == null || (MailMergeUtils.IsFilterMailCategory((int)_currentMailList.MailCategory) == false))
        {
            return MailType.NONE;
        }
        return _filterMailType;
    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.CloseTopPopup(null);
    }
}
