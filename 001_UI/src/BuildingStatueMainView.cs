/*
 * Holds the building statue screen's widgets and routes data from the dialog to them. SetData
 * redraws the essence count, the slot list, the treasury with its info panel and the per-tab red
 * dots, while the smaller setters redraw one part after a click. It keeps no state beyond its
 * serialized references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingStatueMainView : MonoBehaviour
{
    public UIButtonBar tabSelect;
    public UILabel essenceLabel;
    public List<GameObject> tabRedPointList;

    public BuildingStatueSlotListView slotListView;
    public BuildingStatueTreasuryView treasuryView;
    public BuildingStatueHandbookInfoView handbookInfoView;
    public BuildingStatueStatueInfoView statueInfoView;

    public BuildingStatueTween tween;

    /// <summary>
    /// Used for full rebuilds. dataVOList holds only the current tab's slots, while
    /// buildingStatueList holds every tab's slots so that all the red dots are recomputed.
    /// </summary>
    public void SetData(List<BuildingStatueDataVO> dataVOList, BuildingStatueDataVO selectDataVO, Action<BuildingStatueDataVO> onClickSlotView
        , Action<BuildingInfo> onClickBuildBtn, List<AvalonArtifactComponentData> handbookDataList, List<AvalonArtifactComponentData> statueDataList
        , AvalonArtifactComponentData selectComponentData, Action<AvalonArtifactComponentData> onClickHandBookOrStatue
        , List<BuildingStatueDataVO> buildingStatueList)
    {
        UpdateStatueEssence();
        slotListView.SetData(dataVOList, selectDataVO, onClickSlotView, onClickBuildBtn);
        SetTreasuryView(handbookDataList, statueDataList, selectComponentData, onClickHandBookOrStatue);
        SetTabRedPoint(buildingStatueList);
    }

    public void UpdateStatueEssence()
    {
        essenceLabel.text = ItemBag.Instance.GetItemCount("item_building_statue_essence").ToString();
    }

    public void SetTreasuryView(List<AvalonArtifactComponentData> handbookDataList, List<AvalonArtifactComponentData> statueDataList, AvalonArtifactComponentData selectComponentData, Action<AvalonArtifactComponentData> onClickHandBookOrStatue)
    {
        treasuryView.SetData(handbookDataList, statueDataList, selectComponentData, onClickHandBookOrStatue);
        SetHandbookOrStatueInfoView(selectComponentData);
    }

    /// <summary>
    /// Red dot i belongs to tab i. It shows when any slot whose type equals GetSlotTypeByIndex(i)
    /// needs attention according to HaveRedPoint, so tabRedPointList must be ordered like the tabs.
    /// </summary>
    private void SetTabRedPoint(List<BuildingStatueDataVO> buildingStatueList)
    {
        for (int i = 0; i < tabRedPointList.Count; i++)
        {
            NGUITools.SetActive(tabRedPointList[i], TabRedPointList((int)BuildingStatueManager.Instance.GetSlotTypeByIndex(i), buildingStatueList));
        }
    }

    private bool TabRedPointList(int statueType, List<BuildingStatueDataVO> buildingStatueList)
    {
        List<BuildingStatueDataVO> curTabBuildingStatueList = buildingStatueList.FindAll(x => x.statueType == statueType);
        for (int i = 0; i < curTabBuildingStatueList.Count; i++)
        {
            if (BuildingStatueManager.Instance.HaveRedPoint(curTabBuildingStatueList[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Exactly one info panel is active: the statue panel for owned entries (Count &gt; 0) and the
    /// handbook panel otherwise. Only the active panel receives the data.
    /// </summary>
    public void SetHandbookOrStatueInfoView(AvalonArtifactComponentData selectComponentData)
    {
        NGUITools.SetActive(statueInfoView.gameObject, selectComponentData.Count > 0);
        NGUITools.SetActive(handbookInfoView.gameObject, selectComponentData.Count <= 0);
        if (selectComponentData.Count > 0)
        {
            statueInfoView.SetData(selectComponentData);
        }
        else
        {
            handbookInfoView.SetData(selectComponentData);
        }
    }

    public void SetSlotListViewSelected(BuildingStatueDataVO selectDataVO)
    {
        slotListView.SetSelected(selectDataVO);
    }

    public void SetTreasuryViewSelected(AvalonArtifactComponentData selectComponentData)
    {
        treasuryView.SetSelected(selectComponentData);
    }
}
