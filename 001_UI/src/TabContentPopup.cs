/*
 * Base popup for tabbed content. On first show, a subclass registers its tabs through
 * RegisterTabContent. Each tab type maps to a button, and to either a content object or a "coming
 * soon" toast. Clicking a button calls SelectTabContent with its type. That call highlights the
 * button and swaps the active content, or only shows the toast if the tab has no content. Showing
 * and hiding the popup are passed on to whichever content is currently selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TabContentPopup : UI.Popup
{
    [SerializeField] private UITable _tabTable = null;
    [SerializeField] private UIScrollView _tabScrollView = null;

    /// <summary>
    /// All three maps are keyed by tab type. Every registered type has a button, plus either a
    /// content entry or a toast entry, never both.
    /// </summary>
    private Dictionary<int, TabButton> _allTabButton = new Dictionary<int, TabButton>();
    private Dictionary<int, TabContent> _allTabContent = new Dictionary<int, TabContent>();
    private Dictionary<int, string> _allComingSoonToast = new Dictionary<int, string>();

    /// <summary>
    /// These two are set together in SelectTabContent, only for tabs that have content.
    /// </summary>
    private TabButton _currentTabButton = null;
    private TabContent _currentContent = null;

    #region Client Logic

    public abstract void RegisterAllTabContent();

    public override void OnShow(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        // Registration runs only while no content is registered. After that, later shows keep the
        // existing tabs and selection.
        if (_allTabContent.Count <= 0)
        {
            RegisterAllTabContent();

            // All buttons start deselected and all content starts inactive, so nothing is selected
            // until SelectTabContent runs.
            foreach (KeyValuePair<int, TabButton> pair in _allTabButton)
            {
                pair.Value.SetSelected(false);
            }

            foreach (KeyValuePair<int, TabContent> pair in _allTabContent)
            {
                pair.Value.gameObject.SetActive(false);
            }

            _tabTable.Reposition();
            _tabScrollView.ResetPosition();
        }

        // On a later show, the content that was already selected is told it is visible again.
        if (_currentContent != null)
        {
            _currentContent.OnShow();
        }
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        if (_currentContent != null)
        {
            _currentContent.OnHide();
        }
    }

    /// <summary>
    /// Each tabType must be unique, because Dictionary.Add throws on a duplicate key. Passing null
    /// content makes the tab a placeholder that only shows comingSoonToast.
    /// </summary>
    protected void RegisterTabContent(int tabType, TabButton tabButton, TabContent tabContent, string comingSoonToast = null)
    {
        tabButton.Type = tabType;
        _allTabButton.Add(tabType, tabButton);
        if (tabContent == null)
        {
            _allComingSoonToast.Add(tabType, comingSoonToast);
        }
        else
        {
            _allTabContent.Add(tabType, tabContent);
        }
        // The button reports its Type when clicked, which routes every click back into
        // SelectTabContent.
        tabButton.OnClickedCallback += SelectTabContent;
    }

    protected void SelectTabContent(int tabType)
    {
        TabButton tabButton = null;
        _allTabButton.TryGetValue(tabType, out tabButton);
        TabContent content = null;
        _allTabContent.TryGetValue(tabType, out content);
        // A tab without content leaves the current button and content unchanged. It shows the
        // toast only if the toast text is non-empty.
        if (content == null)
        {
            string comingSoonToast = null;
            _allComingSoonToast.TryGetValue(tabType, out comingSoonToast);
            if (!string.IsNullOrEmpty(comingSoonToast))
            {
                UI.UIManager.inst.toast.Show(comingSoonToast);
            }
            return;
        }
        if (_currentTabButton != tabButton)
        {
            // A current button exists only once content has been selected, so the null check on
            // the content guards the deselect.
            if(_currentContent != null)
            {
                _currentTabButton.SetSelected(false);
            }
            _currentTabButton = tabButton;
            if (_currentTabButton != null)
            {
                _currentTabButton.SetSelected(true);
            }
        }

        if (_currentContent != content)
        {
            // The old content is deactivated and then told it is hidden before the new content is
            // activated and shown.
            if (_currentContent != null)
            {
                _currentContent.gameObject.SetActive(false);
                _currentContent.OnHide();
            }
            _currentContent = content;
            if (_currentContent != null)
            {
                _currentContent.gameObject.SetActive(true);
                _currentContent.OnShow();
            }
        }
    }
    #endregion

    /// <summary>
    /// Type is assigned in RegisterTabContent. OnClicked is the UI event target that forwards Type
    /// to whoever subscribed.
    /// </summary>
    public abstract class TabButton : MonoBehaviour
    {
        public int Type { get; set; }
        public Action<int> OnClickedCallback;
        public void OnClicked()
        {
            if (OnClickedCallback != null)
            {
                OnClickedCallback(Type);
            }
        }

        public abstract void SetSelected(bool highlight);

        public abstract void SetName(string name);
    }

    /// <summary>
    /// OnShow and OnHide are called on selection changes and when the owning popup is shown or
    /// hidden.
    /// </summary>
    public abstract class TabContent : MonoBehaviour
    {
        public abstract void OnShow();

        public abstract void OnHide();
    }
}
