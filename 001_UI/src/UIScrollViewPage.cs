/*
 * Adds previous and next arrow buttons to a paged NGUI scroll view. A click jumps the view by one
 * clipped page of grid cells, and each arrow shows only while there is content beyond its side.
 * SetPage counts the grid's active children, works out how many fit in the clip area, and calls
 * Init the first time paging is needed. Init measures the scroll view's two end positions and
 * hooks up the buttons and the panel's clip-move event. OnClipMove then keeps the arrows in step
 * with the panel, and Dispose unhooks what Init hooked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScrollViewPage : MonoBehaviour
{
    public UIScrollView scrollView = null;
    public UIGrid grid = null;
    public GameObject beforeObj = null;
    public GameObject nextObj = null;

    public Vector3 firstPositon = Vector3.zero;
    public Vector3 lastPosition = Vector3.zero;

    int _clipCount = 0;
    float _movePage = 0f;
    bool _init = false;
    List<Transform> _gridTransformList = new List<Transform>();
    SpringPanel _springPanel = null;

    void Init()
    {
        if (!_init)
        {
            // Measures both extremes: the reset position is the start, dragging to amount 1,1
            // gives the far end, and a second reset puts the view back.
            scrollView.ResetPosition();

            firstPositon = scrollView.panel.cachedTransform.localPosition;

            scrollView.SetDragAmount(1f, 1f, false);

            lastPosition = scrollView.panel.cachedTransform.localPosition;

            scrollView.ResetPosition();

            // A page is the visible item count times the cell size; if both directions can move,
            // the horizontal value wins. Example: 4 visible items with cellHeight 100 move 400
            // units per click. The value is computed once, with the clip count from the first
            // SetPage that needed paging.
            if (scrollView.canMoveVertically)
            {
                _movePage = _clipCount * grid.cellHeight;
            }
            if (scrollView.canMoveHorizontally)
            {
                _movePage = _clipCount * grid.cellWidth;
            }

            UIEventListener.Get(beforeObj).onClick = OnClickBeforeObj;
            UIEventListener.Get(nextObj).onClick = OnClickNexObj;


            UIPanel uiPanel = scrollView.panel;
            uiPanel.onClipMove = (UIPanel.OnClippingMoved)Delegate.Combine(uiPanel.onClipMove, new UIPanel.OnClippingMoved(OnClipMove));

            _init = true;
        }
    }

    public void SetPage(int gridChildCount = 0, int focusChild = 0)
    {
        // A zero count means count the active children here and record them for focusing; a
        // caller-supplied count leaves the recorded list as it was.
        if (0 == gridChildCount)
        {
            _gridTransformList.Clear();

            for (int i = 0, length = grid.transform.childCount; i < length; ++i)
            {
                var child = grid.GetChild(i);

                if (null != child && null != child.gameObject && child.gameObject.activeSelf)
                {
                    _gridTransformList.Add(grid.GetChild(i));

                    gridChildCount++;
                }
            }
        }

        if (0 == gridChildCount)
        {
            NGUITools.SetActive(beforeObj, false);
            NGUITools.SetActive(nextObj, false);

            return;
        }

        _clipCount = Utils.GetScrollViewClipItemCount(scrollView, grid);

        NGUITools.SetActive(beforeObj, gridChildCount > _clipCount);
        NGUITools.SetActive(nextObj, gridChildCount > _clipCount);

        // Arrows are needed only when more children exist than fit. For example, 10 children with
        // 4 visible show both arrows, while 3 children hide both.
        if (gridChildCount > _clipCount)
        {
            Init();

            // focusChild 0 means no focus; otherwise it indexes the recorded active children.
            if (0 != focusChild && focusChild <= gridChildCount)
                Utils.FocusOnChild(scrollView, _gridTransformList[focusChild]);

            // Called once directly so the arrows match the current position without waiting for a
            // scroll.
            OnClipMove(scrollView.panel);
        }
    }

    void OnClickBeforeObj(GameObject go)
    {
        // Stops any running spring first so it doesn't keep moving the panel after the jump.
        scrollView.DisableSpring();
        scrollView.RestrictWithinBounds(true);
        DirectSetPosition(-1);
    }

    void OnClickNexObj(GameObject go)
    {
        scrollView.DisableSpring();
        scrollView.RestrictWithinBounds(true);
        DirectSetPosition(1);
    }
    /// <summary>
    /// 设置单页滑动
    /// </summary>
    /// <param name="direction">方向, -1上，1下</param>
    void DirectSetPosition(int direction)
    {
        Vector3 currPosition = scrollView.panel.cachedTransform.localPosition;
        Vector3 endPosition = currPosition;

        // For vertical views direction 1 raises the panel's y and -1 lowers it; for horizontal
        // views 1 lowers x and -1 raises it.
        if (scrollView.canMoveVertically)
        {
            // 下
            if (1 == direction)
            {
                endPosition.y += _movePage;
            }
            // 上
            else if (-1 == direction)
            {
                endPosition.y -= _movePage;
            }
        }
        if (scrollView.canMoveHorizontally)
        {
            // 下 
            if (1 == direction)
            {
                endPosition.x -= _movePage;
            }
            // 上
            else if (-1 == direction)
            {
                endPosition.x += _movePage;
            }
        }

        // Moving the panel while shifting its clip offset by the opposite amount keeps the clip
        // window in place as the content moves by one page; the final restrict clamps it at either
        // end.
        scrollView.transform.localPosition = endPosition;
        Vector3 deltaPosition = endPosition - currPosition;
        Vector2 panelPositon = scrollView.panel.clipOffset;
        panelPositon.x -= deltaPosition.x;
        panelPositon.y -= deltaPosition.y;
        scrollView.panel.clipOffset = panelPositon;

        scrollView.RestrictWithinBounds(true);
    }

    void OnClipMove(UIPanel panel)
    {
        // The first call only looks up the SpringPanel, which may not exist yet; later calls keep
        // retrying while it is still null.
        if (null == _springPanel)
        {
            _springPanel = scrollView.GetComponent<SpringPanel>();
        }
        else
        {
            // The spring's target replaces whichever recorded end it is closer to, so both ends
            // stay current; while the spring is still moving, the arrows are left alone.
            if ((_springPanel.target - firstPositon).sqrMagnitude < (_springPanel.target - lastPosition).sqrMagnitude)
            {
                firstPositon = _springPanel.target;
            }
            else
            {
                lastPosition = _springPanel.target;
            }
            if (_springPanel.enabled)
                return;
        }

        if (scrollView.canMoveVertically)
        {
            // An arrow shows once the panel is past its recorded end by more than the clip
            // softness. Example: with firstPositon.y at 0 and softness 4, the before arrow shows
            // once y is above 4.
            NGUITools.SetActive(beforeObj, panel.cachedTransform.localPosition.y - firstPositon.y > panel.clipSoftness.y);
            NGUITools.SetActive(nextObj, panel.cachedTransform.localPosition.y - lastPosition.y < -panel.clipSoftness.y);
        }
        else if (scrollView.canMoveHorizontally)
        {
            NGUITools.SetActive(beforeObj, panel.cachedTransform.localPosition.x - firstPositon.x < -panel.clipSoftness.x);
            NGUITools.SetActive(nextObj, panel.cachedTransform.localPosition.x - lastPosition.x > panel.clipSoftness.x);
        }
    }

    public void Dispose()
    {
        // Only unhooks when Init ran; Delegate.Remove matches on target and method, so a new
        // delegate for OnClipMove removes the one Init added.
        if (_init)
        {
            UIEventListener.Get(beforeObj).onClick -= OnClickBeforeObj;
            UIEventListener.Get(nextObj).onClick -= OnClickNexObj;

            UIPanel uiPanel = scrollView.panel;
            uiPanel.onClipMove = (UIPanel.OnClippingMoved)Delegate.Remove(uiPanel.onClipMove, new UIPanel.OnClippingMoved(OnClipMove));
        }
    }
}
