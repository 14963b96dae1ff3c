/*
 * Panel for an emblem that is not yet learned. It shows the item icon with a name coloured by
 * quality, one benefit tip per artifact benefit, the essence amount, and a single requirement for
 * the learning item. The handbook view calls SetData, and can call UpdateRequirements alone to
 * refresh only the requirement.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class DragonEmblemActivateView : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent icon;
    public PrefabPool benefitPrefabPool;
    public UIGrid grid;
    public UITexture craftIconTexture;
    public UILabel craftLabel;
    public UICompnent.RequireComponent activateRequire;
    public UITable table;
    public UIScrollView scrollView;

    private List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;
    /// <summary>
    /// The scroll view resets only on the first fill, so later refreshes keep the current scroll
    /// position.
    /// </summary>
    private bool _isFirst = true;

    public void SetData(AvalonArtifactComponentData curData)
    {
        UpdateCraftingGemInfo(curData);
        UpdateRequirements(curData.ArtifactInfo.LearningItemID, curData.ArtifactInfo.LearningItemValue);
    }

    private void UpdateCraftingGemInfo(AvalonArtifactComponentData curData)
    {
        // Without item info, the icon, benefits and essence label are skipped, but SetData still
        // updates the requirement.
        if (curData.ItemInfo == null)
            return;

        BuilderFactory.Instance.HandyBuild(icon.TexIcon, curData.ItemInfo.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(icon.TexFrame, curData.ItemInfo.QualityImagePath, null);
        icon.LabelName.text = curData.ItemInfo.LocName;
        icon.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(curData.ItemInfo.Quality);

        List<Benefits.BenefitValuePair> values = curData.ArtifactInfo.GetBenefits();
        int totalValues = values.Count;
        // The loop below indexes _benefitTipComponents up to totalValues and relies on the pool to
        // provide that many.
        benefitPrefabPool.GetSpawnCount(totalValues, ref _benefitTipComponents, true);
        for (int i = 0; i < totalValues; ++i)
        {
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, values[i], null);
        }

        // The grid is laid out after its tips are set and before the table, which is laid out
        // last, once the grid and the label hold their new content.
        grid.Reposition();

        UpdateCraftRequirements(curData.ArtifactInfo.EssenceContains);

        table.Reposition();

        if (_isFirst)
        {
            scrollView.ResetPosition();
            _isFirst = false;
        }
    }

    private void UpdateCraftRequirements(long essenceContains)
    {
        craftLabel.text = essenceContains.ToString();
    }

    public void UpdateRequirements(long learningItemId, long learningItemValue)
    {
        Transform trans = activateRequire.grid.transform;
        // Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
        // and every old requirement child is visited.
        for (int j = 0; j < trans.childCount; ++j)
        {
            Transform go = trans.GetChild(j);
            if (null != go)
            {
                GameObject.Destroy(go.gameObject);
            }
        }

        List<RequireComponentData.RequireElement> requires = new List<RequireComponentData.RequireElement>();
        // A single essence-book requirement for learningItemValue of item learningItemId.
        requires.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE_BOOK, learningItemValue, learningItemId, true));
        activateRequire.FeedData(new RequireComponentData(BagType.None, requires));
        activateRequire.grid.Reposition();
    }
}
