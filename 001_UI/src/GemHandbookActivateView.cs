/*
 * Fills the panel for a gem handbook entry that is not yet learned: the gem's icon, name and
 * benefit rows, the essence it contains shown as a craft cost, and the learning item needed to
 * activate it. SetData refreshes the gem info first and the activation requirement second. The
 * requirement is rebuilt even when the item info is missing and the rest of the refresh returns
 * early.
 */
using System.Collections.Generic;
using UICompnent;
using UnityEngine;

public class GemHandbookActivateView : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent icon;
    public PrefabPool benefitPrefabPool;
    public UIGrid grid;
    public UICompnent.RequireComponent craftRequire;
    public UITexture craftIconTexture;
    public UILabel craftLabel;
    public UICompnent.RequireComponent activateRequire;
    public UITable table;
    public UIScrollView scrollView;
    List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;
    bool _first = true;
    public void SetData(AvalonArtifactComponentData curData)
    {
        UpdateCraftingGemInfo(curData);
        UpdateRequirements(curData.ArtifactInfo.LearningItemID, curData.ArtifactInfo.LearningItemValue);
    }

    void UpdateCraftingGemInfo(AvalonArtifactComponentData curData)
    {
        if (curData.ItemInfo == null)
            return;
        BuilderFactory.Instance.HandyBuild(icon.TexIcon, curData.ItemInfo.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(icon.TexFrame, curData.ItemInfo.QualityImagePath, null);
        icon.LabelName.text = curData.ItemInfo.LocName;
        icon.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(curData.ItemInfo.Quality);
        List<Benefits.BenefitValuePair> list = curData.ArtifactInfo.GetBenefits();
        int count = list.Count;
        benefitPrefabPool.GetSpawnCount(count, ref _benefitTipComponents, true);
        for (int i = 0; i < count; i++)
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, list[i]);
            
        // The grid is laid out before the craft cost and the table, so the table positions its
        // sections at their final sizes.
        grid.Reposition();
        UpdateCraftRequirements(curData.ArtifactInfo.EssenceContains);
        table.Reposition();
        // Only the first refresh resets the scroll position; later refreshes keep where the player
        // had scrolled.
        if (_first) {
            scrollView.ResetPosition();
            _first = false;
        }
    }
    void UpdateCraftRequirements(long essenceContains)
    {
        // The icon always comes from this fixed purity item, and only the number changes with the
        // entry.
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity");
        BuilderFactory.Instance.HandyBuild(this.craftIconTexture, itemInfo.ImagePath, null);
        this.craftLabel.text = essenceContains.ToString();
    }
    public void UpdateRequirements(long learningItemId, long learningItemValue)
    {
        var tf = activateRequire.grid.transform;
        // Unity's Destroy takes effect after the current frame, so childCount does not shrink
        // during this loop and every old requirement row gets removed.
        for (int i = 0; i < tf.childCount; i++)
        {
            var child = tf.GetChild(i);
            if (null != child)
            {
                Destroy(child.gameObject);
            }
        }
        {
            List<RequireComponentData.RequireElement> list = new List<RequireComponentData.RequireElement>();
            // A single requirement: learningItemValue of the item whose id is learningItemId.
            list.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE_BOOK, learningItemValue, learningItemId, true));
            activateRequire.FeedData(new RequireComponentData(BagType.None, list));
        }
        activateRequire.grid.Reposition();
    }
}
