using System;
using UnityEngine;

/// <summary>
/// One troop's row of a march allocation: how many of the troop go (troopCount, 0 to troopMaxCount).
/// Dragging the slider may raise the count only up to targetCount (its own count plus what the march
/// still has free) and reports the new count through onValueChange; setting troopCount from code
/// reports nothing.
/// </summary>
public class TroopSlider : MonoBehaviour
{
    public UISlider slider;
    public UILabel troopName;
    public UILabel troopValue;

    public event Action<string, long> onValueChange;

    public long targetCount = long.MaxValue;

    private Unit_StatisticsInfo _troopInfo;
    private long _troopMaxCount;
    private long _troopCount;
    private bool _refreshing;

    public Unit_StatisticsInfo troopInfo
    {
        get { return _troopInfo; }
        set
        {
            _troopInfo = value;
            Refresh();
        }
    }

    public long troopMaxCount
    {
        get { return _troopMaxCount; }
        set
        {
            _troopMaxCount = Math.Max(0, value);
            troopCount = _troopCount;
        }
    }

    public long troopCount
    {
        get { return _troopCount; }
        set
        {
            _troopCount = Math.Max(0, Math.Min(value, _troopMaxCount));
            Refresh();
        }
    }

    public void Max()
    {
        troopCount = _troopMaxCount;
    }

    public void Zero()
    {
        troopCount = 0;
    }

    void Awake()
    {
        if (slider != null)
        {
            EventDelegate.Add(slider.onChange, OnSliderChange);
        }
    }

    /// <summary>The player moved the slider.</summary>
    public void OnSliderChange()
    {
        if (_refreshing || slider == null)
        {
            return;
        }
        long count = (long)Math.Round(slider.value * _troopMaxCount);
        count = Math.Min(count, Math.Max(targetCount, _troopCount));
        if (count == _troopCount)
        {
            Refresh();
            return;
        }
        troopCount = count;
        if (onValueChange != null && _troopInfo != null)
        {
            onValueChange(_troopInfo.ID, _troopCount);
        }
    }

    protected virtual void Refresh()
    {
        _refreshing = true;
        if (troopName != null && _troopInfo != null)
        {
            troopName.text = Utils.XLAT(_troopInfo.Troop_Name_LOC_ID);
        }
        if (troopValue != null)
        {
            troopValue.text = string.Format("{0} / {1}", Utils.FormatThousands(_troopCount.ToString()), Utils.FormatThousands(_troopMaxCount.ToString()));
        }
        if (slider != null)
        {
            slider.value = _troopMaxCount > 0 ? (float)_troopCount / _troopMaxCount : 0f;
        }
        _refreshing = false;
    }
}
