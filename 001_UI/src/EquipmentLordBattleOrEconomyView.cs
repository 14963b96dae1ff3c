/*
 * Shows equipment handbook entries grouped under headers, with one pooled gather row per key of
 * the sort dictionary, and tracks which entry is selected. SetData fills the rows. On its first
 * call only, SetScrollViewTop scrolls to the entry matching the score and reports that entry
 * through the click callback with false. SetSelected lets the owner push a later selection to
 * every row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备大全--战斗类型或者经济类型视图
/// </summary>
public class EquipmentLordBattleOrEconomyView : MonoBehaviour {
    private long _score;
    private EquipmentLordDataVO _selectedDataVO;
    private List<EquipmentLordGatherInfo> _gatherInfoList;
    private Dictionary<string, List<EquipmentGemHandbookSortInfo>> _sortInfoList;
    private Action<EquipmentLordDataVO, bool> _onClickItem;
    /// <summary>
    /// Cleared after the first SetData, so later data refreshes keep the current scroll position
    /// instead of jumping back to the score.
    /// </summary>
    private bool _isFirst = true;

    public UITable table;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;

    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData(Dictionary<string, List<EquipmentGemHandbookSortInfo>> handbookSortInfo, long score, EquipmentLordDataVO selectedDataVO, Action<EquipmentLordDataVO, bool> onClickItem) {
        _sortInfoList = handbookSortInfo;
        _score = score;
        _selectedDataVO = selectedDataVO;
        _onClickItem = onClickItem;
        var size = _sortInfoList.Count;
        // Asks the pool for size rows in _gatherInfoList. The loop below assumes row i belongs to
        // the i-th key in the dictionary's enumeration order.
        prefabPool.GetSpawnCount<EquipmentLordGatherInfo>(size, ref _gatherInfoList, true);
        var index = 0;
        foreach (var kv in _sortInfoList) {
            _gatherInfoList[index].SetData(kv.Key, kv.Value, _selectedDataVO, _onClickItem);
            index++;
        }
        table.Reposition();
        if (_isFirst) {
            SetScrollViewTop(_score);
            _isFirst = false;
        }
    }

    /// <summary>
    /// 滚动到分数位置
    /// </summary>
    public void SetScrollViewTop(long score) {
        Transform scoreTrans = null;
        EquipmentLordDataVO dataVO = null;
        var gatherIndex = 0;
        // The dictionary is only used as a counter here. Rows are searched in order, and the first
        // row that returns a transform for the score wins; that row also supplies its data object
        // through dataVO.
        foreach (var kv in _sortInfoList) {
            scoreTrans = _gatherInfoList[gatherIndex].GetScoreTransform(score, table, out dataVO);
            if (null != scoreTrans) {
                break;
            }
            gatherIndex++;
        }
        //找到分数位置向上滚动，否则按第一个标题往上滚动
        if (null != scoreTrans) {
            Utils.FocusOnChild(scrollView, scoreTrans);
            _selectedDataVO = dataVO;
            _onClickItem(dataVO, false);
        } else {
            // No row matched, so the first header is opened, its data object is selected and the
            // scroll is reset to the start. This indexes row 0, so SetData must have produced at
            // least one row.
            _gatherInfoList[0].OnClickGatherHeader(table);
            _selectedDataVO = _gatherInfoList[0].GetDataVO();
            _onClickItem(_selectedDataVO, false);
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// 外部统一处理并设置选中的Item按钮
    /// </summary>
    public void SetSelected(EquipmentLordDataVO selectedDataVO) {
        var gatherCount = _gatherInfoList.Count;
        for (var i = 0; i < gatherCount; i++) {
            _gatherInfoList[i].SetSelected(selectedDataVO);
        }
    }
}
