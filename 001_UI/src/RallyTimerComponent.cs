/*
 * Drives one option in a rally duration picker. SetData stores the duration in seconds and the
 * select callback, sets the label and check mark, and records a selected option in the static
 * Current. A click unchecks the previous Current, checks this option and reports its time. Init
 * must be called to hook up the click listener, and Dispose unhooks it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RallyTimerComponent : MonoBehaviour
{
    static Dictionary<long, string> descDic = new Dictionary<long, string>
    {
        {300,   "war_rally_time_5" },
        {900,   "war_rally_time_15" },
        {1800,  "war_rally_time_30" },
        {3600,  "war_rally_time_60" },
    };

    public static RallyTimerComponent Current;

    public UILabel LabelDesc;
    public UISprite SpriteCheck;

    int _time;
    System.Action<int> _callbackSelect;

    public void Init()
    {
        SpriteCheck.gameObject.SetActive(false);
        UIEventListener.Get(gameObject).onClick = OnCheckerClick;
    }
    public void Dispose()
    {
        UIEventListener.Get(gameObject).onClick = null;
    }

    public void SetData(int time, System.Action<int> callback, bool selected)
    {
        _time = time;
        _callbackSelect = callback;
        SpriteCheck.gameObject.SetActive(selected);
        if (selected)
        {
            // Current is shared across all instances. Calling SetData with selected false does not
            // clear Current, even when Current points to this option.
            Current = this;
        }

        if (descDic.ContainsKey(_time))
        {
            LabelDesc.text = Utils.XLAT(descDic[_time]);
        }
        else
        {
            // Durations missing from the table fall back to a key built from whole minutes, with
            // leftover seconds dropped. For example, 7200 seconds gives war_rally_time_120.
            LabelDesc.text = Utils.XLAT("war_rally_time_" + _time / 60);
        }
    }


    void OnCheckerClick(GameObject go)
    {
        // Only the previously selected option is unchecked. Clicking the option that is already
        // current just checks it again and reports its time again.
        if (Current != null && Current != this)
        {
            Current.SpriteCheck.gameObject.SetActive(false);
        }

        Current = this;
        SpriteCheck.gameObject.SetActive(true);
        if (_callbackSelect != null)
        {
            _callbackSelect(_time);
        }
    }
}
