/*
 * Fills the not-yet-learned side of the handbook detail panel with the item icon, its benefit
 * list, an essence figure and the activation cost row. SetData runs UpdateCraftingGemInfo and then
 * UpdateRequirements. The owning view can also call UpdateRequirements by itself to refresh only
 * the cost row. _isFirst is kept across calls so the scroll view is reset only on the first fill.
 */
using UnityEngine;


public class BuildingStatueActivateView : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent icon;       //图标

    public PrefabPool benefitPrefabPool;
    public UIGrid grid;                                 //详情网格
                           
    public UITexture craftIconTexture;
    public UILabel craftLabel;

    public UICompnent.RequireComponent activateRequire; //需求资源容器

    public UITable table;
    public UIScrollView scrollView;

    /// <summary>
    /// Reused on every fill; the pool refills it with one tip per benefit, and the loop indexes it
    /// from 0 to count-1.
    /// </summary>
    private System.Collections.Generic.List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;

    private bool _isFirst = true;

    public void SetData(AvalonArtifactComponentData curData)
    {
        UpdateCraftingGemInfo(curData);
        UpdateRequirements(curData.ArtifactInfo.LearningItemID, curData.ArtifactInfo.LearningItemValue);
    }

    private void UpdateCraftingGemInfo(AvalonArtifactComponentData curData)
    {
        // With no ItemInfo, the icon, benefits, essence label and layout keep their old values,
        // but SetData still rebuilds the cost row afterwards.
        if (curData.ItemInfo == null)
        {
            return;
        }

        BuilderFactory.Instance.HandyBuild(icon.TexIcon, curData.ItemInfo.ImagePath);
        BuilderFactory.Instance.HandyBuild(icon.TexFrame, curData.ItemInfo.QualityImagePath);
        icon.LabelName.text = curData.ItemInfo.LocName;
        icon.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(curData.ItemInfo.Quality);
        System.Collections.Generic.List<Benefits.BenefitValuePair> benefits = curData.ArtifactInfo.GetBenefits();
        int count = benefits.Count;
        // Asks the pool for count tip instances in _benefitTipComponents. With zero benefits the
        // loop below does nothing.
        benefitPrefabPool.GetSpawnCount(count, ref _benefitTipComponents, true);
        for (int i = 0; i < count; i++)
        {
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, benefits[i]);
        }
        grid.Reposition();

        UpdateCraftRequirements(curData.ArtifactInfo.EssenceContains);
        // The table is laid out after the grid so that it uses the grid's new size.
        table.Reposition();
        // Only the first fill scrolls back to the start, so later refreshes keep the user's scroll
        // position.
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
        Transform requireTransform = activateRequire.grid.transform;

        // Unity's Destroy takes effect at the end of the frame, so childCount stays fixed while
        // this loop walks the old rows.
        for (int i = 0; i < requireTransform.childCount; i++)
        {
            Transform tranForDes = requireTransform.GetChild(i);
            if (null != tranForDes)
            {
                Destroy(tranForDes.gameObject);
            }
        }
        System.Collections.Generic.List<RequireComponentData.RequireElement> eles = new System.Collections.Generic.List<RequireComponentData.RequireElement>();
        // Builds a single ESSENCE_BOOK row, where learningItemValue is the amount and
        // learningItemId is the item.
        eles.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE_BOOK, learningItemValue, learningItemId, true));
        activateRequire.FeedData(new RequireComponentData(BagType.None, eles));
        activateRequire.grid.Reposition();
    }
}
