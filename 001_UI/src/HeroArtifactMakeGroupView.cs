/*
 * One group row in the make list: a name label, a fixed set of item slots, and a detail panel for
 * the chosen artifact. SetData fills the slots and restores this row's earlier selection. A slot
 * click records the choice, reports it with the panel's transform and fills the panel. SetSelected
 * applies a selection coming from above, shows or hides the panel, repositions both tables and can
 * scroll the panel into view.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class HeroArtifactMakeGroupView : MonoBehaviour {

    public UILabel nameLabel;
    public List<HeroArtifactItem> itemList;
    public HeroArtifactMakeItemInfo makeItemInfo;

    private UITable _parentTable;
    private UITable _parentParentTable;
    private Action<Transform, HeroArtifactDataVO> _onClickGroupItem;
    private List<HeroArtifactDataVO> _dataVOList;

    private HeroArtifactDataVO _selectDataVO;
    /// <summary>
    /// -1 means no slot is chosen in this row; it is always set together with _selectDataVO.
    /// </summary>
    private int _index = -1;

    public void SetData(HeroArtifactGroupVO groupVO, UITable parentTable, UITable parentParentTable, Action<Transform, HeroArtifactDataVO> onClickGroupItem) {
        _parentTable = parentTable;
        _parentParentTable = parentParentTable;
        _onClickGroupItem = onClickGroupItem;

        nameLabel.text = groupVO.sortInfo.LocName;

        var itemCount = itemList.Count;
        _dataVOList = groupVO.dataVOList;
        var dataVOCount = _dataVOList.Count;
        // Only the first itemList.Count artifacts are shown. Slots beyond the group's artifact
        // count are not touched.
        for (var i = 0; i < dataVOCount; i++) {
            if (i < itemCount) {
                itemList[i].SetData(i, _dataVOList[i], OnClickItem);
                itemList[i].SetSelected(_selectDataVO);
            }
        }

        NGUITools.SetActive(makeItemInfo.gameObject, null != _selectDataVO);
        if (null != _selectDataVO) {
            makeItemInfo.SetData(_index, _selectDataVO);
        }
    }

    /// <summary>
    /// The owner's callback runs before the panel is filled, and it receives the panel's transform.
    /// </summary>
    private void OnClickItem(int index, HeroArtifactDataVO dataVO) {
        if (_selectDataVO == dataVO) {
            return;
        }

        _index = index;
        _selectDataVO = dataVO;
            
        if (_onClickGroupItem != null) {
            _onClickGroupItem(makeItemInfo.transform, dataVO);
        }
        makeItemInfo.SetData(index, dataVO);
    }

    /// <summary>
    /// Every row receives this call. The row that holds the artifact shows its panel, and all other
    /// rows hide theirs and clear their selection, so at most one panel is open. The inner table is
    /// repositioned first so the outer one sees the changed height. When first is set, the focus
    /// scroll is skipped.
    /// </summary>
    public void SetSelected(UIScrollView scrollView, HeroArtifactDataVO selectDataVo, bool first) {
        var selectIndex = -1;
        var itemCount = itemList.Count;
        for (var i = 0; i < itemCount; i++) {
            itemList[i].SetSelected(selectDataVo);
            // Indexes _dataVOList by slot count; slots beyond the group's VO count are skipped.
            if (i < _dataVOList.Count && _dataVOList[i] == selectDataVo) {
                selectIndex = i;
            }
        }
        NGUITools.SetActive(makeItemInfo.gameObject, selectIndex != -1);
        _parentTable.Reposition();

        if (selectIndex != -1) {
            _selectDataVO = selectDataVo;
            _index = selectIndex;
            makeItemInfo.SetData(selectIndex, selectDataVo);
            _parentParentTable.Reposition();
            scrollView.ResetPosition();
            if (!first) {
                FocusOnChild(scrollView, makeItemInfo.transform);
            }
        } else {
            _selectDataVO = null;
        }
    }

    /// <summary>
    /// Finds the child's offset from the panel centre in the panel's local space, then shifts the
    /// panel position and clip offset in opposite directions by that offset plus a fixed 122 units
    /// on y. For example, a child 300 below centre raises the panel by 422 and lowers the clip y by
    /// 422. RestrictWithinBounds then clamps the result. Finally the original x position and clip x
    /// are restored, so only vertical scrolling remains.
    /// </summary>
    public void FocusOnChild(UIScrollView scrollView, Transform child) {
        var localCorners = scrollView.panel.worldCorners;
        Vector3 panelCenter = (localCorners[2] + localCorners[0]) * 0.5f;
        Vector3 pickPos = scrollView.panel.transform.InverseTransformPoint(child.position);
        Vector3 offset = pickPos - scrollView.panel.transform.InverseTransformPoint(panelCenter);

        var panelPosX = scrollView.panel.transform.localPosition.x;
        var clipOffsetX = scrollView.panel.clipOffset.x;
        scrollView.panel.transform.localPosition = scrollView.panel.transform.localPosition - offset;

        var posX = new Vector3(scrollView.panel.transform.localPosition.x, scrollView.panel.transform.localPosition.y + 122f);
        scrollView.panel.transform.localPosition = posX;
        Vector2 co = scrollView.panel.clipOffset;
        co.x += offset.x;
        co.y += offset.y - 122f;
        scrollView.panel.clipOffset = co;
        scrollView.RestrictWithinBounds(true);

        scrollView.panel.transform.localPosition = new Vector3(panelPosX, scrollView.panel.transform.localPosition.y);
        scrollView.panel.clipOffset = new Vector2(clipOffsetX, scrollView.panel.clipOffset.y);
    }
}
