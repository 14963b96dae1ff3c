/*
 * Makes a horizontal NGUI grid behave as a snapping single-choice scroller. Awake configures the
 * parent panel and scroll view and hooks the scroll view's stop-moving callback. When dragging
 * stops, the panel springs to the nearest whole cell and Tell_OnSelected receives that cell's
 * index. The item and listener lists are rebuilt from the grid's children at Start and in
 * LateUpdate, until each list holds more than one entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.RequireComponent(typeof(UIGrid))]
public class SingleSelectScrollView : MonoBehaviour
{
    /// <summary>
    /// Receives the absolute cell index the panel snapped to.
    /// </summary>
    public Action<int> Tell_OnSelected;
    
    private UIPanel m_panel;
    private UIScrollView m_scrollView;

    private List<UIWidget> _itemList = new List<UIWidget>();
    private List<ListenDisToCenterItemBvr> m_listeners = new List<ListenDisToCenterItemBvr>();
    /// <summary>
    /// Holds the cell width, the cell height, 1 if the grid is horizontal, and 1 if it is vertical,
    /// in x, y, z and w respectively.
    /// </summary>
    private Vector4 _posParam;
    private Transform _cachedTransform;
    private Vector3 _cachedSelectItemLocalPos;

    void Awake()
    {
        _cachedTransform = transform;
        var panel = transform.GetComponentInParent<UIPanel>();
        if (panel)
        {
            // ConstrainButDontClip keeps the panel's bounds for scrolling without clipping the
            // items.
            panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
            m_panel = panel;
        }
        else
        {
            D.Error("SingleSelectScrollView Need UIPanel In Parent");
        }

        var scrollView = transform.GetComponentInParent<UIScrollView>();
        if (scrollView)
        {
            scrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            // Assigning rather than adding replaces any other stop handler on the scroll view.
            scrollView.onStoppedMoving = SpringToWrapAllItems;
            m_scrollView = scrollView;
        }
        else
        {
            D.Error("SingleSelectScrollView Need UIScrollView In Parent");
        }

        var grid = GetComponent<UIGrid>();
        _posParam = new Vector4(grid.cellWidth, grid.cellHeight, grid.arrangement == UIGrid.Arrangement.Horizontal ? 1 : 0, grid.arrangement == UIGrid.Arrangement.Vertical ? 1 : 0);
    }

    void Start()
    {
        CheckChildCount();
    }

    private void SpringToWrapAllItems()
    {
        if (_itemList.Count == 0)
            return;

        if (_posParam.z == 1)
        {
            var position = m_panel.cachedTransform.localPosition;
            int posX = (int) position.x;
            int cellWidth = (int) _posParam.x;
            // The C# remainder keeps the sign of posX, so with cellWidth 200 a position of -530
            // gives a dv of -130, and -450 gives -50.
            int dv = posX % cellWidth;

            Vector3 endPosition;
            int abs = Math.Abs(dv);
            // Offsets under half a cell snap back by dv (-450 springs to -400); larger offsets
            // move on to the next cell (-530 springs to -600). Half the width is computed with
            // integer division.
            if (abs < cellWidth / 2)
            {
                if (dv < 0)
                {
                    endPosition = position - new Vector3(dv, 0);
                }
                else
                {
                    endPosition = position - new Vector3(dv, 0);
                }
            }
            else
            {
                if (dv < 0)
                {
                    endPosition = position - new Vector3(cellWidth + dv, 0);
                }
                else
                {
                    endPosition = position + new Vector3(cellWidth - dv, 0);
                }
            }
            SpringPanel.Begin(m_panel.gameObject, endPosition, 10).strength = 8;
            // Truncating the end position divided by the cell width gives the index: -600 divided
            // by 200 is -3, which is reported as 3.
            var selectedIndex = (int)(endPosition.x / cellWidth);
            var index = Math.Abs(selectedIndex);
            if (Tell_OnSelected != null)
                Tell_OnSelected(index);
        }
        else if (_posParam.w == 1)
        {
        }
    }

    void LateUpdate()
    {
        // Rescanning stops once more than one item is cached; with zero or one item, it retries
        // every frame in case children are added later.
        if (_itemList.Count > 1)
        {
        }
        else
        {
            CheckChildCount();
        }
        
        if (m_listeners.Count > 1)
        {
        }
        else
        {
            CheckListenerCount();
        }
    }

    private void CheckChildCount()
    {
        // A child without a UIWidget still adds a null entry, which keeps list indices aligned
        // with child indices.
        if (_itemList.Count != _cachedTransform.childCount)
        {
            _itemList.Clear();
            for (int i = 0; i < _cachedTransform.childCount; i++)
            {
                Transform item = _cachedTransform.GetChild(i);
                UIWidget widget = item.GetComponent<UIWidget>();
                _itemList.Add(widget);
            }
        }
    }

    private void CheckListenerCount()
    {
        if (m_listeners.Count != _cachedTransform.childCount)
        {
            m_listeners.Clear();
            for (int i = 0; i < _cachedTransform.childCount; i++)
            {
                Transform item = _cachedTransform.GetChild(i);
                var listener = item.GetComponent<ListenDisToCenterItemBvr>();
                m_listeners.Add(listener);
            }
        }
    }

    public void OnDrag()
    {
    }
}
