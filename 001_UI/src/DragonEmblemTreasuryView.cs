/*
 * Rebuilds the emblem list in two pooled grids, with handbook entries first and owned emblem data
 * second, then picks one entry to select. Every component filled in a call is collected in
 * _componentList in that order, which fixes the scan order of the selection rules. The choice is
 * read from the manager's current id, position and owned flag. It is reported through the same
 * callback the components use for clicks.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonEmblemTreasuryView : MonoBehaviour
{
    public PrefabPool handbookPrefabPool;
    public UIGrid handbookGrid;
    public PrefabPool prefabPool;
    public UIGrid grid;

    public UITable table;
    public UIScrollView scrollView;

    private bool _isFirst = true;

    /// <summary>
    /// Views from the two prefab pools, filled by GetSpawnCount on each SetData and read by
    /// SetSelected.
    /// </summary>
    private List<AvalonArtifactComponent> _handBookViewList;
    private List<AvalonArtifactComponent> _statueDataViewList;

    /// <summary>
    /// Components from both lists for the current call, cleared when the call starts.
    /// </summary>
    private List<AvalonArtifactComponent> _componentList = new List<AvalonArtifactComponent>();

    public void SetData(List<IHandbookInfo> infoList, List<AvalonArtifactComponentData> dataList, System.Action<AvalonArtifactComponent, bool> onClickHandBookOrData)
    {
        _componentList.Clear();
        int handbookCount = infoList.Count;
        handbookPrefabPool.GetSpawnCount(handbookCount, ref _handBookViewList, false);
        for (int i = 0; i < handbookCount; i++)
        {
            IHandbookInfo handbookInfo = infoList[i];
            // Each handbook info gets a new data object built from the manager's type and the
            // info's id.
            AvalonArtifactComponentData componentData = new AvalonArtifactComponentData(AvalonArtifactManager.Instance.AvalonType, handbookInfo.InternalID);
            AvalonArtifactComponent component = _handBookViewList[i];
            component.Init();
            component.SetData(componentData);
            component.CallbackClick = onClickHandBookOrData;
            _componentList.Add(component);
        }
        handbookGrid.Reposition();

        int count = dataList.Count;
        prefabPool.GetSpawnCount(count, ref _statueDataViewList, false);
        for (int i = 0; i < count; i++)
        {
            AvalonArtifactComponentData componentData = dataList[i];
            AvalonArtifactComponent component = _statueDataViewList[i];
            component.Init();
            component.SetData(componentData);
            component.CallbackClick = onClickHandBookOrData;
            _componentList.Add(component);
        }
        grid.Reposition();

        // The table is repositioned after both grids, so it arranges them with their new contents.
        table.Reposition();

        // The scroll view resets only on the first fill; later refreshes keep its position.
        if (_isFirst)
        {
            scrollView.ResetPosition();
            _isFirst = false;
        }

        AvalonArtifactComponent finalComponent = null;
        // With no current id, the first component with a count above 0 is chosen, or else the
        // first component.
        if (AvalonArtifactManager.Instance.CurrentInternalID == 0)
        {
            for (int i = 0; i < _componentList.Count; i++)
            {
                AvalonArtifactComponent artifactComponent = _componentList[i];
                if (artifactComponent.Data.Count > 0)
                {
                    finalComponent = artifactComponent;
                    break;
                }
            }
            if (null == finalComponent)
            {
                finalComponent = _componentList[0];
            }
        }
        else
        {
            // With an id set, a component must match id, position and owned flag, and the loop
            // does not break, so the last match wins. For example, with id 5, position 0 and owned
            // true, an owned copy of 5 at position 0 is chosen over one at position 2.
            for (int i = 0; i < _componentList.Count; i++)
            {
                AvalonArtifactComponent artifactComponent = _componentList[i];
                if (artifactComponent.Data.ArtifactInfo.InternalID == AvalonArtifactManager.Instance.CurrentInternalID && artifactComponent.Data.Pos == AvalonArtifactManager.Instance.CurrentSelectPos && artifactComponent.Data.Count > 0 == AvalonArtifactManager.Instance.CurrentHasCount)
                {
                    finalComponent = artifactComponent;
                }
            }
            // When nothing matches, the same rule as for an id of 0 applies.
            if (null == finalComponent)
            {
                for (int i = 0; i < _componentList.Count; i++)
                {
                    AvalonArtifactComponent artifactComponent = _componentList[i];
                    if (artifactComponent.Data.Count > 0)
                    {
                        finalComponent = artifactComponent;
                        break;
                    }
                }
            }
            if (null == finalComponent)
            {
                finalComponent = _componentList[0];
            }
        }
        if (null != onClickHandBookOrData)
        {
            // The selection is pushed through the callback with false as its flag, just as a
            // component click reaches the dialog.
            onClickHandBookOrData.Invoke(finalComponent, false);
        }
    }

    public void SetSelected(AvalonArtifactComponentData componentData)
    {
        // Each view in both pooled lists decides its own highlight from the given data.
        int handbookCount = _handBookViewList.Count;
        for (int i = 0; i < handbookCount; i++)
        {
            AvalonArtifactComponent component = _handBookViewList[i];
            component.Select(componentData);
        }
        int count = _statueDataViewList.Count;
        for (int i = 0; i < count; i++)
        {
            AvalonArtifactComponent component = _statueDataViewList[i];
            component.Select(componentData);
        }
    }
}
