/*
 * Draws a panel that lists alliance war steps and slides in and out of view. SetData stores the
 * step list, rebuilds one pooled AllianceWarStepItem per step and lays out the table. ToggleShow
 * moves the panel to local zero to show it, or one widget width to the right to hide it, either at
 * once or with an iTween move. OnAnimationComplete then enables the collider for the outside area
 * only when the panel is shown, and rebuilds the rows so their statuses are current. Clicks on
 * that outside area collapse the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceWarTimelineItem : MonoBehaviour
{
    /// <summary>
    /// This is the row template. It is registered with the pool and then hidden, and each row is a
    /// pooled copy of it.
    /// </summary>
    [SerializeField] private AllianceWarStepItem        _timeItem                       = null;
    [SerializeField] private UILabel                    _labelDescription               = null;
    [SerializeField] private UIScrollView               _scrollView                     = null;
    [SerializeField] private UITable                    _table                          = null;
    [SerializeField] private UIButton                   _buttonCollapse                 = null;
    [SerializeField] private UIButton                   _buttonExpand                   = null;
    [SerializeField] private BoxCollider                _colliderOtherArea              = null;
    /// <summary>
    /// Duration of the slide animation, passed to iTween as its "time" value.
    /// </summary>
    [SerializeField] private float                      _foldingTime                    = 1;

    private GameObjectPool _timeItemPool = new GameObjectPool();
    private List<AllianceWarStepItem> _allStepItem = new List<AllianceWarStepItem>();
    /// <summary>
    /// The last list given to SetData, kept so that OnAnimationComplete can rebuild the rows with
    /// it.
    /// </summary>
    private List<AllianceWarStepData> _allStepData = new List<AllianceWarStepData>();

    public void SetData(List<AllianceWarStepData> allStepData)
    {
        _allStepData = allStepData;
        // The pool is initialized on every SetData call, including the ones OnAnimationComplete
        // makes after each expand.
        _timeItemPool.Initialize(_timeItem.gameObject, _table.gameObject);
        _timeItem.gameObject.SetActive(false);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("0", allStepData.Count.ToString());
        // The header shows how many steps the war has, for example "3" for a three-item list.
        _labelDescription.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_segment_status", param, true);

        UpdateAllStepItem(allStepData);
        // The table is repositioned and the scroll view reset only after all rows exist, so the
        // layout covers the new rows.
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Every previously shown row goes back to the pool before new rows are taken, so the row count
    /// always equals allStepData.Count.
    /// </summary>
    protected void UpdateAllStepItem(List<AllianceWarStepData> allStepData)
    {
        foreach (AllianceWarStepItem stepItem in _allStepItem)
        {
            _timeItemPool.Release(stepItem.gameObject);
        }
        _allStepItem.Clear();

        foreach (AllianceWarStepData stepData in allStepData)
        {
            GameObject go = _timeItemPool.AddChild(_table.gameObject);

            // Pooled objects may come back inactive, so each one is activated before it is filled.
            go.SetActive(true);
            AllianceWarStepItem stepItem = go.GetComponent<AllianceWarStepItem>();
            _allStepItem.Add(stepItem);
            stepItem.SetData(stepData);
        }
    }

    public void OnButtonCollapseClicked()
    {
        ToggleShow(false, true);
    }

    public void OnButtonExpandClicked()
    {
        ToggleShow(true, true);
    }

    /// <summary>
    /// The outside collider is disabled for the whole move, so a click during the slide cannot
    /// start another toggle. With a widget width of 400, hiding targets (400, 0, 0), and showing
    /// targets (0, 0, 0).
    /// </summary>
    public void ToggleShow(bool show, bool showAnimation = false)
    {
        _colliderOtherArea.enabled = false;
        _buttonCollapse.gameObject.SetActive(show);
        _buttonExpand.gameObject.SetActive(!show);
        _table.Reposition();
        _scrollView.ResetPosition();
        UIWidget uiWidget = GetComponent<UIWidget>();
        float width = uiWidget.width;
        Vector3 targetPosition = show ? Vector3.zero : new Vector3(width, 0, 0);
        if (showAnimation)
        {
            Hashtable ht = new Hashtable();
            ht.Add("position", targetPosition);
            ht.Add("islocal", true);
            ht.Add("time", _foldingTime);
            ht.Add("easetype", iTween.EaseType.linear);
            // iTween calls OnAnimationComplete by name on this GameObject, passing the show flag
            // through oncompleteparams.
            ht.Add("oncomplete", "OnAnimationComplete");
            ht.Add("oncompleteparams", show);
            iTween.MoveTo(this.gameObject, ht);
        }
        else
        {
            // Without animation, the position is set and the completion step runs at once, so the
            // collider and row state match the animated path.
            this.transform.localPosition = targetPosition;
            OnAnimationComplete(show);
        }
    }

    /// <summary>
    /// On show, the collider is enabled and the rows are rebuilt from the stored list, which
    /// refreshes each row's time-based status. On hide, only the collider is disabled.
    /// </summary>
    public void OnAnimationComplete(bool show)
    {
        _colliderOtherArea.enabled = show;
        if (show)
        {
            SetData(_allStepData);
        }
    }

    public void OnOtherAreaClicked()
    {
        ToggleShow(false, true);
    }
}
