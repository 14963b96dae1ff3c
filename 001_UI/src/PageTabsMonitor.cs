using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tab buttons over their pages: a click on a tab (or SetCurrentTab) shows its page and
/// its selected look, hides the others, and tells onTabChanged.
/// </summary>
public class PageTabsMonitor : MonoBehaviour
{
    [Serializable]
    public class TabButton
    {
        public UIButton button;
        public GameObject selected;
        public GameObject page;
    }

    public List<TabButton> tabButtons = new List<TabButton>();

    public event Action<int> onTabChanged;

    public int CurrentTab { get; private set; }

    void Start()
    {
        for (int i = 0; i < tabButtons.Count; i++)
        {
            int index = i;
            if (tabButtons[i].button != null)
                EventDelegate.Add(tabButtons[i].button.onClick, () => SetCurrentTab(index, true));
        }
    }

    public void SetCurrentTab(int index, bool notify)
    {
        CurrentTab = index;
        for (int i = 0; i < tabButtons.Count; i++)
        {
            bool on = i == index;
            Utils.SetActive(tabButtons[i].selected, on);
            Utils.SetActive(tabButtons[i].page, on);
        }
        if (notify && onTabChanged != null)
            onTabChanged(index);
    }
}
