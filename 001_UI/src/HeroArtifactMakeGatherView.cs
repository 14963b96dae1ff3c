/*
 * One collapsible suit header in the make list. SetData stores the suit's groups, the outer table
 * and the click callback. It writes the name with an owned/total count, then updates the arrow
 * state and the red dot. Group rows are spawned only while the header is expanded. Toggling the
 * header repositions the outer table so the suits below move. SetSelected expands the header when
 * it holds the selected artifact and passes the selection to each row.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class HeroArtifactMakeGatherView : MonoBehaviour {

    public GameObject redPointObj;
    public UILabel gatherNameLabel;
    public UITable table;
    public PrefabPool prefabPool;
    public GameObject downArrowObj;
    public GameObject leftArrowObj;

    private List<HeroArtifactGroupVO> _groupVOList;
    private UITable _parentTable;
    private Action<Transform, HeroArtifactDataVO> _onClickGroupItem;

    private List<HeroArtifactMakeGroupView> _groupViewList;
    /// <summary>
    /// Starts collapsed and keeps its state across SetData calls on the same instance.
    /// </summary>
    private bool _tableActive;

    public void SetData(string gatherName, List<HeroArtifactGroupVO> groupVOList, UITable parentTable,
        Action<Transform, HeroArtifactDataVO> onClickGroupItem) {
        _groupVOList = groupVOList;
        _parentTable = parentTable;
        _onClickGroupItem = onClickGroupItem;

        gatherNameLabel.text = Utils.XLAT(gatherName) + GetNumberText();

        UpdateArrow();
        UpdateRedPoint();
    }

    /// <summary>
    /// Counts an artifact as owned when GetItemData returns non-null. For example, groups of 3 and
    /// 2 artifacts with one owned give "(1/5)".
    /// </summary>
    private string GetNumberText() {
        var hasNum = 0;
        var totalNum = 0;
        var groupVOCount = _groupVOList.Count;
        for (var i = 0; i < groupVOCount; i++) {
            var dataVOList = _groupVOList[i].dataVOList;
            var dataVOCount = dataVOList.Count;
            for (var j = 0; j < dataVOCount; j++) {
                var dataVO = dataVOList[j];
                if (dataVO.GetItemData() != null) {
                    hasNum++;
                }
                totalNum++;
            }
        }
        return string.Format("({0}/{1})", hasNum, totalNum);
    }

    /// <summary>
    /// Hidden first, then shown as soon as any artifact in the suit has RedPoint set.
    /// </summary>
    private void UpdateRedPoint() {
        NGUITools.SetActive(redPointObj, false);
        var groupVOCount = _groupVOList.Count;
        for (var i = 0; i < groupVOCount; i++) {
            var dataVOList = _groupVOList[i].dataVOList;
            var dataVOCount = dataVOList.Count;
            for (var j = 0; j < dataVOCount; j++) {
                var dataVO = dataVOList[j];
                if (dataVO.RedPoint) {
                    NGUITools.SetActive(redPointObj, true);
                    return;
                }
            }
        }
    }

    public void UpdateArrow() {
        NGUITools.SetActive(table.gameObject, _tableActive);
        NGUITools.SetActive(downArrowObj, _tableActive);
        NGUITools.SetActive(leftArrowObj, !_tableActive);

        if (_tableActive) {
            var groupVOCount = _groupVOList.Count;

            // Fills _groupViewList with one view per group. Each row gets this inner table and the
            // outer table, so it can reposition both when its detail panel opens.
            prefabPool.GetSpawnCount(groupVOCount, ref _groupViewList, true);
            for (var i = 0; i < groupVOCount; i++) {
                _groupViewList[i].SetData(_groupVOList[i], table, _parentTable, _onClickGroupItem);
            }

            // Runs after the rows are filled, so the layout uses their final size.
            table.Reposition();
        }
    }

    public void OnClickGatherHeader() {
        _tableActive = !_tableActive;
        UpdateArrow();
        _parentTable.Reposition();
    }

    /// <summary>
    /// Can only expand the header, never collapse it, so a suit the user opened stays open when the
    /// selection moves elsewhere.
    /// </summary>
    public void SetSelected(UIScrollView scrollView, HeroArtifactDataVO selectDataVo, bool first) {
        var active = false;
        var groupViewCount = _groupVOList.Count;
        for (var i = 0; i < groupViewCount; i++) {
            var dataVOList = _groupVOList[i].dataVOList;
            var dataVOCount = dataVOList.Count;
            for (var j = 0; j < dataVOCount; j++) {
                if (dataVOList[j] == selectDataVo) {
                    active = true;
                    break;
                }
            }

            if (active) {
                break;
            }
        }
        
        if (active && !_tableActive) {
            OnClickGatherHeader();
        }

        // _groupViewList is null until the header is first expanded. The loop bound is the group
        // count, which matches the number of views spawned at the last expansion.
        if (_groupViewList != null) {
            for (var i = 0; i < groupViewCount; i++) {
                _groupViewList[i].SetSelected(scrollView, selectDataVo, first);
            }
        }
    }
}
