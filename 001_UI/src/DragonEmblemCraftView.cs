/*
 * Panel for a learned emblem. It lists one benefit tip per artifact benefit and one essence
 * requirement for the artifact's EssenceContains amount. It then lays out the grid and the table
 * again, and resets the scroll view only on the first fill.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class DragonEmblemCraftView : MonoBehaviour
{
    public PrefabPool benefitPrefabPool;
    public UIGrid grid;
    public UICompnent.RequireComponent require;
    public UITable table;
    public UIScrollView scrollView;

    private List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;
    private bool _isFirst = true;

    public void SetData(AvalonArtifactComponentData curData)
    {
        List<Benefits.BenefitValuePair> values = curData.ArtifactInfo.GetBenefits();
        int totalValues = values.Count;
        // The pool must provide at least totalValues components for the loop below.
        benefitPrefabPool.GetSpawnCount(totalValues, ref _benefitTipComponents, true);
        for (int i = 0; i < totalValues; ++i)
        {
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, values[i], null);
        }

        grid.Reposition();

        UpdateRequirements(curData.ArtifactInfo.EssenceContains);

        table.Reposition();

        if (_isFirst)
        {
            scrollView.ResetPosition();
            _isFirst = false;
        }
    }
    
    private void UpdateRequirements(long essenceContains)
    {
        Transform trans = require.grid.transform;
        // Destroy takes effect at the end of the frame, so the child count stays fixed while the
        // old requirements are removed.
        for (int j = 0; j < trans.childCount; ++j)
        {
            Transform go = trans.GetChild(j);
            if (null != go)
            {
                GameObject.Destroy(go.gameObject);
            }
        }

        List<RequireComponentData.RequireElement> requires = new List<RequireComponentData.RequireElement>();
        // Essence needs no item id, so 0 is passed where the activate view passes the learning
        // item.
        requires.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE, essenceContains, 0, true));
        require.FeedData(new RequireComponentData(BagType.None, requires));
        require.grid.Reposition();
    }
}
