/*
 * Fills two pooled lists of HandbookCraftDataItem views, one for handbook entries and one for
 * statues, from the component data passed to SetData. Every view gets the same
 * BuildingStatueManager and click callback. After filling, the two grids and then the outer table
 * are repositioned. The scroll view is reset only on the first fill. SetData ends by calling
 * SetSelected, which walks both view lists and lets each view set its own highlight, so
 * SetSelected relies on the lists filled by an earlier SetData.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;
using System;

public class BuildingStatueTreasuryView : MonoBehaviour {
    /// 图鉴
    public PrefabPool handbookPrefabPool;
    public UIGrid handbookGrid;

    /// etc.神像
    public PrefabPool prefabPool;
    public UIGrid grid;

    public UITable table;
    public UIScrollView scrollView;

    ///// data

    List<HandbookCraftDataItem> _handBookViewList; //图鉴列表
    List<HandbookCraftDataItem> _statueDataViewList; //神像列表

    /// <summary>
    /// Stays true until the first SetData, so only the first fill resets the scroll view and later
    /// refreshes keep the player's scroll position.
    /// </summary>
    bool _isFirst = true;

    public void SetData(
        List<AvalonArtifactComponentData> handbookDataList,
        List<AvalonArtifactComponentData> statueDataList,
        AvalonArtifactComponentData selectComponentData,
        Action<AvalonArtifactComponentData> onClickHandBookOrGem
    )
    {
        //----------------------图鉴
        int handbookNum = handbookDataList.Count;
        // GetSpawnCount sizes the pooled view list through ref; the loop below reads indexes 0 to
        // handbookNum - 1 from it.
        handbookPrefabPool.GetSpawnCount(handbookNum, ref _handBookViewList, false);
   
        for (int i = 0; i < handbookNum; i++)
        {
            AvalonArtifactComponentData handbookData = handbookDataList[i];
            HandbookCraftDataItem view = _handBookViewList[i];
            view.SetData(handbookData, BuildingStatueManager.Instance, onClickHandBookOrGem);
        }
        handbookGrid.Reposition();
        //-------------------神像
        int statueNum = statueDataList.Count;
        prefabPool.GetSpawnCount(statueNum, ref _statueDataViewList, false);
		
        for (int i = 0; i < statueNum; i++)
        {
            AvalonArtifactComponentData handbookData = statueDataList[i];
            HandbookCraftDataItem view = _statueDataViewList[i];
            view.SetData(handbookData, BuildingStatueManager.Instance, onClickHandBookOrGem);
        }

        grid.Reposition();
        // The grids are laid out first so the table stacks them at their updated heights.
        table.Reposition();
        //界面弹出的时候要重置scrollView的位置
        if (_isFirst)
        {
            scrollView.ResetPosition();
            _isFirst = false;
        }
        // 从别的界面跳转到BuildingStatueTreasury 选中某个符文. data有数据,默认选中
        SetSelected(selectComponentData);
    }

    //根据data 选中选项，就是高亮边框
    public void SetSelected(AvalonArtifactComponentData componentData)
    {
		//图鉴
        int handbookNum = _handBookViewList.Count;

        for (int i = 0; i < handbookNum; i++)
        {
            HandbookCraftDataItem view = _handBookViewList[i];
            view.Select(componentData);
        }
		
		//神像
        int statueNum = _statueDataViewList.Count;

        for (int i = 0; i < statueNum; i++)
        {
            HandbookCraftDataItem view = _statueDataViewList[i];
            view.Select(componentData);
        }
    }
}
