/*
 * Fills the panel for a learned gem handbook entry: its benefit rows and a single gem-essence cost
 * equal to the essence the entry contains. Layout runs in the order grid, requirements, then
 * table, and the scroll view is reset only on the first SetData.
 */
using System.Collections.Generic;
using UICompnent;
using UnityEngine;

public class GemHandbookCraftView : MonoBehaviour
{
    public PrefabPool benefitPrefabPool;
    public UIGrid grid;
    public UICompnent.RequireComponent require;
    public UITable table;
    public UIScrollView scrollView;
    List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;
    bool _first = true;
    public void SetData(AvalonArtifactComponentData curData)
    {
        List<Benefits.BenefitValuePair> list = curData.ArtifactInfo.GetBenefits();
        int count = list.Count;
        benefitPrefabPool.GetSpawnCount(count, ref _benefitTipComponents, true);
        for (int i = 0; i < count; i++)
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, list[i]);
        grid.Reposition();
        UpdateRequirements(curData.ArtifactInfo.EssenceContains);
        table.Reposition();
        if (_first) {
            scrollView.ResetPosition();
            _first = false;
        }
    }
    void UpdateRequirements(long essenceContains)
    {
        var tf = require.grid.transform;
        // Destroy is deferred to the end of the frame, so iterating up to childCount still visits
        // every old row.
        for (int i = 0; i < tf.childCount; i++)  {
            var child = tf.GetChild(i);
            if (null != child)
            {
                Destroy(child.gameObject);
            }
        }
        {
            List<RequireComponentData.RequireElement> list = new List<RequireComponentData.RequireElement>();
            // No item id is passed (0); for example, essenceContains 120 yields one GEM_ESSENCE
            // row of 120.
            list.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.GEM_ESSENCE, essenceContains, 0, true));
            require.FeedData(new RequireComponentData(BagType.None, list));
        }
        require.grid.Reposition();
    }
}
