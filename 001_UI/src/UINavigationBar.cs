/*
 * Scrollable list of selectable navigation entries built from strings, with prev and next buttons
 * that jump the view. Initialize returns earlier entries to the pool, spawns one entry per string
 * wired to OnNavSelected, lays them out and selects startIndex, which marks that entry active and
 * reports the index to the caller. OnScrollViewStopped shows each arrow only while content extends
 * past that edge of the clip region, and CenterOn scrolls a target to a reference point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UINavigationBar : MonoBehaviour
{
    [SerializeField] GameObject _goPrev;						// Move panel up
	[SerializeField] GameObject _goNext;						// Move panel down
    [SerializeField] private UINavigationComponent _prefabComponent;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private UIScrollViewPage _scrollViewPage;
    
    [SerializeField] private float _scrollTolerance = 10.0f;            //触发按钮显示的滚动容差
    private GameObjectPool _pool = new GameObjectPool();
    
    private List<UINavigationComponent> _componentList = new List<UINavigationComponent>();

    private bool _needRespawn;
    
    private Action<int> _callbackSelect;

    public void Initialize(string[] contentList, Action<int> callbackSelect, int startIndex = 0)
    {
        _callbackSelect = callbackSelect;
        
        // Earlier entries are released to the pool before the list is cleared, so the list holds
        // only entries for the current strings.
        _pool.Initialize(_prefabComponent.gameObject, _grid.gameObject);
        for (int i = 0; i < _componentList.Count; i++)
        {
            UINavigationComponent component = _componentList[i];
            _pool.Release(component.gameObject);
        }
        _componentList.Clear();
        
        for (int i = 0; i < contentList.Length; i++)
        {
            GameObject go = _pool.AddChild(_grid.gameObject);
            UINavigationComponent component = go.GetComponent<UINavigationComponent>();

            string content = contentList[i];
            component.Initialize(i, content, OnNavSelected);
            
            component.gameObject.SetActive(true);
            _componentList.Add(component);
        }
        
        // The template is hidden after spawning so it does not show as an extra entry.
        _prefabComponent.gameObject.SetActive(false);
        
        _grid.Reposition();
        _scrollView.ResetPosition();

        if (_scrollViewPage != null)
        {
            _scrollViewPage.SetPage(0,  startIndex);
        }
        // startIndex is not range-checked: out of range, no entry is active yet the callback still
        // receives it.
        OnNavSelected(startIndex);
    }
    
    public void Dispose()
    {
        _pool.Clear();
        _scrollView.onStoppedMoving -= OnScrollViewStopped;
        _scrollView.onMomentumMove -= OnScrollViewStopped;
    }

    private void OnNavSelected(int index)
    {
        for (int i = 0; i < _componentList.Count; i++)
        {
            UINavigationComponent component = _componentList[i];
            component.IsActive = (i == index);
        }
        
        if (_callbackSelect != null)
        {
            _callbackSelect(index);
        }
    }

    /// <summary>
    /// Shifts by the full content height, then RestrictWithinBounds clamps, so for content 600 high
    /// the view jumps to the top end rather than one page.
    /// </summary>
    private void OnPrev(GameObject go)
    {
        Vector3 deltaPos = new Vector3(0f, _scrollView.bounds.size.y, 0f);
        _scrollView.transform.localPosition -= deltaPos;

        var cur = _scrollView.panel.clipOffset;
        cur.y += deltaPos.y;
        _scrollView.panel.clipOffset = cur;
        _scrollView.RestrictWithinBounds(true);

        OnScrollViewStopped();
    }

    /// <summary>
    /// Mirror of OnPrev with the sign flipped, jumping toward the bottom end.
    /// </summary>
    private void OnNext(GameObject go)
    {
        Vector3 deltaPos = new Vector3(0f, -_scrollView.bounds.size.y, 0f);
        _scrollView.transform.localPosition -= deltaPos;

        var cur = _scrollView.panel.clipOffset;
        cur.y += deltaPos.y;
        _scrollView.panel.clipOffset = cur;
        _scrollView.RestrictWithinBounds(true);

        OnScrollViewStopped();
    }

    private void OnScrollViewStopped()
    {
        Vector4 viewRange = _scrollView.panel.finalClipRegion;
        Bounds bound = _scrollView.bounds;
        
        // finalClipRegion holds center in x, y and size in z, w; with zero height the screen
        // height is used. A 400 high region centered at 0 with tolerance 10 shows next below -210
        // and prev above 210.
        float tolerance = viewRange.w == 0 ? Screen.height : viewRange.w * 0.5f + _scrollTolerance;
        if (_goNext)
        {
            _goNext.SetActive(bound.min.y < viewRange.y - tolerance);
        }

        if (_goPrev)
        {
            _goPrev.SetActive(bound.max.y > viewRange.y + tolerance);
        }
    }

    public void CenterOn(Transform target)
    {
        if (_scrollView != null && _scrollView.panel != null)
        {
            Vector3[] corners = _scrollView.panel.worldCorners;
            Vector3 panelBottom = (corners[1] + corners[2]) * 0.5f;
            CenterOn(target, panelBottom);
        }
    }

    private void CenterOn(Transform target, Vector3 panelBottom)
    {
        if (target != null && _scrollView != null && _scrollView.panel != null)
        {
            Transform panelTrans = _scrollView.panel.cachedTransform;
            Vector3 cornerPos = panelTrans.InverseTransformPoint(target.position);
            Vector3 panelBottomPos = panelTrans.InverseTransformPoint(panelBottom);
            Vector3 offset = cornerPos - panelBottomPos;
            if (!_scrollView.canMoveHorizontally) offset.x = 0f;
            if (!_scrollView.canMoveVertically) offset.y = 0f;
            offset.z = 0;
            // Adds half the first entry's height, so at least one entry must exist. A target 150
            // below the reference with 60 high entries gives -120, moving the panel up 120 and the
            // clip offset down 120.
            offset.y += _componentList[0].Height / 2;
            
            panelTrans.localPosition -= offset;
            Vector4 cr = _scrollView.panel.clipOffset;
            cr.x += offset.x;
            cr.y += offset.y;
            _scrollView.panel.clipOffset = cr;

            _scrollView.RestrictWithinBounds(true);
        }
    }
}
