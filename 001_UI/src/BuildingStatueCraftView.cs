/*
 * Fills the learned side of the handbook detail panel with the artifact's benefit list and a
 * single statue-essence cost row sized by EssenceContains. SetData lays out the benefit grid,
 * rebuilds the cost row, and then lays out the table. _isFirst stops later refreshes from
 * resetting the scroll position.
 */
using System.Collections.Generic;
using UnityEngine;


public class BuildingStatueCraftView : MonoBehaviour
{
    public PrefabPool benefitPrefabPool;
    public UIGrid grid;                                 //详情网格

    public UICompnent.RequireComponent require;         //需求资源容器
    public UITable table;
    public UIScrollView scrollView;

    private System.Collections.Generic.List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;

    private bool _isFirst = true;

    public void SetData(AvalonArtifactComponentData curData)
    {
        List<Benefits.BenefitValuePair> benefits = curData.ArtifactInfo.GetBenefits();
        int count = benefits.Count;
        benefitPrefabPool.GetSpawnCount(count, ref _benefitTipComponents, true);
        for (int i = 0; i < count; i++)
        {
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, benefits[i]);
        }
        grid.Reposition();

        UpdateRequirements(curData.ArtifactInfo.EssenceContains);
        table.Reposition();
        // Only the first fill scrolls back to the top, so refreshing the same panel keeps where
        // the user scrolled.
        if (_isFirst)
        {
            scrollView.ResetPosition();
            _isFirst = false;
        }
    }

    private void UpdateRequirements(long essenceContains)
    {
        Transform requireTransform = require.grid.transform;

        // Old cost rows are destroyed before FeedData adds the new one. Because Destroy is
        // deferred, the loop bound does not change during the walk.
        for (int i = 0; i < requireTransform.childCount; i++)
        {
            Transform tranForDes = requireTransform.GetChild(i);
            if (null != tranForDes)
            {
                Destroy(tranForDes.gameObject);
            }
        }

        List<RequireComponentData.RequireElement> elements = new List<RequireComponentData.RequireElement>();
        // The amount is the essence the artifact contains, with groupId 0 and
        // needExtraStatueEssence set, unlike the essence-book row in the activate view.
        elements.Add(new RequireComponentData.RequireElement(
            requirement:RequireComponentData.Requirement.STATUE_ESSENCE,
            num:essenceContains,
            groupId:0,
            needExtraStatueEssence:true));
        require.FeedData(new RequireComponentData(BagType.None, elements));
        require.grid.Reposition();
    }
}
