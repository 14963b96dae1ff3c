/*
 * Lists artifacts grouped by suit name. SetData spawns one gather view per dictionary entry and
 * hands each its suit name, group list, the shared table and the click callback; the table is then
 * repositioned. SetSelected passes the chosen artifact and the scroll view on to every gather
 * view, so it needs SetData to have filled _gatherViewList first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroArtifactMakeView : MonoBehaviour {
    public UITable table;
    public PrefabPool prefabPool;

    public UIScrollView scrollView;

    private List<HeroArtifactMakeGatherView> _gatherViewList;

    /// <summary>
    /// Keeps the scroll position reset to the first SetData call only; later refreshes leave the
    /// user's scroll where it is.
    /// </summary>
    private bool _first = true;
	#region interface

    public void SetData(Dictionary<string, List<HeroArtifactGroupVO>> groupVODicBySuitName, Action<Transform, HeroArtifactDataVO> onClickGroupItem)
    {
        int count = groupVODicBySuitName.Count;
        prefabPool.GetSpawnCount(count, ref _gatherViewList);

        var iter = groupVODicBySuitName.GetEnumerator();
        int index = 0;
        // Gather views are filled in the dictionary's enumeration order, so the on-screen order
        // follows the order the groups were added.
        while(iter.MoveNext())
        {
            _gatherViewList[index].SetData(iter.Current.Key, iter.Current.Value, table, onClickGroupItem);
            index++;
        }

        table.Reposition();
        if(_first)
        {
            scrollView.ResetPosition();
            _first = false;
        }
    }

    /// <summary>
    /// Must follow SetData, which creates _gatherViewList; each gather view decides for itself
    /// whether it holds selectDataVO.
    /// </summary>
    public void SetSelected(HeroArtifactDataVO selectDataVO, bool first)
    {
        int count = _gatherViewList.Count;
        for(int i = 0; i < count; i++)
        {
            _gatherViewList[i].SetSelected(scrollView, selectDataVO, first);
        }
    }
	#endregion
	
}
