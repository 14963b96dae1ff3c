/*
 * One row of the grade list. FeedData loads the grade's icon and name and clears the selection.
 * The list chooses the selected row by handling ItemSelectEvent and setting Selected. Dispose
 * releases the icon.
 */
using System;
using UnityEngine;

/// <summary>
/// One ladder grade in the grading rewards list: its icon and name, a selected frame and the
/// player's current-grade marker; a click selects it.
/// </summary>
public class GradingItemRender : MonoBehaviour
{
    public class GradingItemRenderData
    {
        public MagicEnergyLadderInfo magicLadderInfo;
    }

    public UITexture _gradingIcon;
    public UILabel _gradingName;
    public GameObject _selectedFrame;
    public GameObject _currentGrade;

    public event Action<GradingItemRender> ItemSelectEvent;

    private GradingItemRenderData _data;
    private bool _selected;

    public GradingItemRenderData Data
    {
        get { return _data; }
    }

    /// <summary>
    /// Setting this also shows or hides the selected frame, so the frame follows the flag.
    /// </summary>
    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            NGUITools.SetActive(_selectedFrame, value);
        }
    }

    public void FeedData(GradingItemRenderData data)
    {
        _data = data;
        BuilderFactory.Instance.HandyBuild(_gradingIcon, data.magicLadderInfo.GradingIcon, null, true, false, string.Empty);
        _gradingName.text = data.magicLadderInfo.GradingLocName;
        // A row that is fed again starts unselected.
        Selected = false;
    }

    public void ShowCurrentGrade(bool show)
    {
        NGUITools.SetActive(_currentGrade, show);
    }

    public void OnClick()
    {
        // Does not change Selected itself; the listener decides which row is selected.
        if (null != ItemSelectEvent)
        {
            ItemSelectEvent(this);
        }
    }

    public void Dispose()
    {
        // Releases what HandyBuild loaded into the icon; Data is null afterwards.
        BuilderFactory.Instance.Release(_gradingIcon);
        _data = null;
    }
}
