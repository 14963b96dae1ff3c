/*
 * Fills two pooled grids of AvalonArtifactComponent, one for handbook entries and one for gems,
 * and wires the same click callback to every component. It then repositions both grids, the
 * enclosing table and the scroll view. SetSelected passes the chosen data to every component so
 * each can update its own selection state, and it reads the lists SetData filled, so SetData must
 * run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemTreasuryView : MonoBehaviour
{
    public PrefabPool handbookPrefabPool;
    public UIGrid handbookGrid;

    public PrefabPool prefabPool;
    public UIGrid grid;
    public UITable table;
    public UIScrollView scrollView;

    private List<AvalonArtifactComponent> _handBookViewList;
    private List<AvalonArtifactComponent> _gemDataViewList;

    public void SetData(List<AvalonArtifactComponentData> handbookDataList,
                        List<AvalonArtifactComponentData> gemDataList,
                        System.Action<AvalonArtifactComponent, bool> onClickHandBookOrGem)
    {
        int count = handbookDataList.Count;
        handbookPrefabPool.GetSpawnCount(count, ref _handBookViewList, false);
        for (int i = 0; i < count; i++)
        {
            var componentData = handbookDataList[i];
            var component = _handBookViewList[i];
            // Reused components are re-initialized before new data is set.
            component.Init();
            component.SetData(componentData);
            component.CallbackClick = onClickHandBookOrGem;
        }
        handbookGrid.Reposition();

        count = gemDataList.Count;
        prefabPool.GetSpawnCount(count, ref _gemDataViewList, false);
        for (int i = 0; i < count; i++)
        {
            var component = _gemDataViewList[i];
            component.Init();
            component.SetData(gemDataList[i]);
            component.CallbackClick = onClickHandBookOrGem;
        }
        grid.Reposition();

        // The table is repositioned after both grids so it lays out using their new sizes, and the
        // scroll view is reset last.
        table.Reposition();
        scrollView.ResetPosition();
    }

    public void SetSelected(AvalonArtifactComponentData componentData)
    {
        int count = _handBookViewList.Count;
        for (int i = 0; i < count; i++)
        {
            var component = _handBookViewList[i];
            component.Select(componentData);
        }

        count = _gemDataViewList.Count;
        for (int i = 0; i < count; i++)
        {
            var component = _gemDataViewList[i];
            component.Select(componentData);
        }
    }

    /// <summary>
    /// Order: inlaid gems first, then higher quality, then higher level, then ascending ID.
    /// Example: two non-inlaid gems of equal quality at levels 5 and 3 put the level-5 gem first.
    /// </summary>
    private int SortMethod(DB.GemData x, DB.GemData y)
    {
        if (x.Inlaid && !y.Inlaid)
            return -1;
        else if (!x.Inlaid && y.Inlaid)
            return 1;
        ConfigEquipmentGemInfo xEquip = ConfigManager.inst.DB_EquipmentGem.GetData(x.ConfigId);
        ConfigEquipmentGemInfo yEquip = ConfigManager.inst.DB_EquipmentGem.GetData(y.ConfigId);
        if (xEquip.quality != yEquip.quality)
            return -xEquip.quality.CompareTo(yEquip.quality);
        if (x.Level != y.Level)
            return -x.Level.CompareTo(y.Level);
        return x.ID.CompareTo(y.ID);
    }
}
