using System;
using UnityEngine;

/// <summary>
/// A bar of tabs. buttons holds two objects per tab: the unselected look at 2*i and the selected
/// look at 2*i+1. Touching a tab's unselected look selects it; selecting shows the selected look
/// of that tab only and tells OnSelectedHandler the index (also -1, for none), unless the index
/// did not change and InvokeWithSameIndex is off.
/// </summary>
public class UIButtonBar : MonoBehaviour
{
    public GameObject[] buttons = new GameObject[0];

    public bool InvokeWithSameIndex = false;

    public Action<int> OnSelectedHandler;

    private int _selectedIndex = -1;
    private GameObject[] _wiredButtons;

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            WireClicks();
            if (value == _selectedIndex && !InvokeWithSameIndex)
                return;
            _selectedIndex = value;
            for (int i = 0; i * 2 + 1 < buttons.Length; i++)
            {
                Utils.SetActive(buttons[2 * i], i != value);
                Utils.SetActive(buttons[2 * i + 1], i == value);
            }
            if (OnSelectedHandler != null)
                OnSelectedHandler(value);
        }
    }

    void Start()
    {
        WireClicks();
    }

    void Update()
    {
        WireClicks();
    }

    /// <summary>
    /// Hooks the touches of the tabs, again whenever buttons is given a new array.
    /// </summary>
    void WireClicks()
    {
        if (buttons == null || ReferenceEquals(buttons, _wiredButtons))
            return;
        _wiredButtons = buttons;
        for (int i = 0; i * 2 < buttons.Length; i++)
        {
            if (buttons[2 * i] == null)
                continue;
            int index = i;
            UIEventListener.Get(buttons[2 * i]).onClick = go => SelectedIndex = index;
        }
    }
}
