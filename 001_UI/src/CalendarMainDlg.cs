using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The activity center ("Activity/CalendarMainDlg"): one row for each event entry
/// (ActivityBaseUIData) that has not ended, by start time; a tap on a row opens the event.
/// </summary>
public class CalendarMainDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public bool isFromFirstLoading;
    }

    public UIGrid grid;
    public CalendarActivityItem itemPrefab;

    private List<CalendarActivityItem> _items = new List<CalendarActivityItem>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(itemPrefab.gameObject, false);
        ActivityManager.Instance.onActivityDataUpdate += UpdateUI;
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        ActivityManager.Instance.onActivityDataUpdate -= UpdateUI;
        ClearItems();
    }

    /// <summary>Every entry class of the activity center with an event that has not ended yet.</summary>
    public static List<ActivityBaseUIData> GetActivityUIDatas()
    {
        List<ActivityBaseUIData> result = new List<ActivityBaseUIData>();
        foreach (Type type in typeof(ActivityBaseUIData).Assembly.GetTypes())
        {
            if (type.IsAbstract || !typeof(ActivityBaseUIData).IsAssignableFrom(type) || type == typeof(ActivityBaseUIData) || type.GetConstructor(Type.EmptyTypes) == null)
                continue;
            ActivityBaseUIData data = (ActivityBaseUIData)Activator.CreateInstance(type);
            try
            {
                if (data.EndTime > 0 && !data.IsFinish())
                    result.Add(data);
            }
            catch (NullReferenceException)
            {
                // An entry that stands for one group of its event (demon snipe) reads its group
                // from Data: one entry a group, below.
            }
        }
        foreach (string group in ActivityManager.Instance.demonSnipeActivityData.ExtDataDict.Keys)
        {
            DemonSnipeActivityUIData snipe = new DemonSnipeActivityUIData() { Data = group };
            if (snipe.EndTime > 0 && !snipe.IsFinish())
                result.Add(snipe);
        }
        result.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
        return result;
    }

    private void UpdateUI()
    {
        ClearItems();
        foreach (ActivityBaseUIData data in GetActivityUIDatas())
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
            go.name = data.GetType().Name;
            NGUITools.SetActive(go, true);
            CalendarActivityItem item = go.GetComponent<CalendarActivityItem>();
            item.SetData(data);
            _items.Add(item);
        }
        grid.Reposition();
    }

    private void ClearItems()
    {
        foreach (CalendarActivityItem item in _items)
        {
            if (item != null)
                UnityEngine.Object.Destroy(item.gameObject);
        }
        _items.Clear();
    }
}
