/*
 * Fills the activation detail panel for one handbook entry, showing its icon and name, its benefit
 * rows, its craft requirements and the item needed to activate it. Init must run before SetData,
 * because it hides the benefit template and hands it to poolBenefit as the source for rows spawned
 * under GridBenefit. Each SetData call returns the previous rows to the pool before spawning new
 * ones, so switching entries never stacks rows. Which requirements are built depends on
 * AvalonArtifactManager.Instance.AvalonType, read at the time of each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvalonArtifactActivation : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent icon;
    public AvalonArtifactBenefitTipComponent PrefabBenefitComponent;
    public UIScrollView ScrollView;
    public UIGrid GridBenefit;
    public UIGrid carftReqGrid;

    public PrefabPool craftRePrefabPool;
    /// <summary>
    /// Reused across calls and passed by reference to craftRePrefabPool.GetSpawnCount, so buttons
    /// spawned for an earlier entry are handed back in for the next one.
    /// </summary>
    private List<ConstructionRequirementBtn> _craftRequirmentList;

    public UITable Table;
    public UICompnent.RequireComponent activateRequire;

    GameObjectPool poolBenefit = new GameObjectPool();
    /// <summary>
    /// Holds the benefit rows taken from poolBenefit, so the next SetData can release exactly those
    /// rows.
    /// </summary>
    List<AvalonArtifactBenefitTipComponent> componentList = new List<AvalonArtifactBenefitTipComponent>();

    IHandbookInfo avalonInfo;
    ItemStaticInfo itemInfo;

    public void Init()
    {
        PrefabBenefitComponent.gameObject.SetActive(false);
        poolBenefit.Initialize(PrefabBenefitComponent.gameObject, GridBenefit.gameObject);
    }

    public void Dispose()
    {
        poolBenefit.Clear();
    }

    public void SetData(IHandbookInfo avaInfo, ItemStaticInfo item)
    {
        avalonInfo = avaInfo;
        itemInfo = item;

        NGUITools.SetActive(icon.gameObject, true);
        BuilderFactory.Instance.HandyBuild(icon.TexIcon, avalonInfo.ItemInfo.ImagePath, null, true, true, string.Empty);
        BuilderFactory.Instance.HandyBuild(icon.TexFrame, avalonInfo.ItemInfo.QualityImagePath, null, true, true, string.Empty);
        icon.LabelName.text = avalonInfo.ItemInfo.LocName;
        icon.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(avalonInfo.ItemInfo.Quality);

        // Releases the previous entry's rows first; without this, rows from every earlier entry
        // would stay under GridBenefit.
        for (int i = 0; i < componentList.Count; i++)
        {
            var comp = componentList[i];
            poolBenefit.Release(comp.gameObject);
        }
        componentList.Clear();

        // get effect before forged
        var benefits = avalonInfo.GetBenefits();
        for (int i = 0; i < benefits.Count; i++)
        {
            Benefits.BenefitValuePair benefit = benefits[i];
            // Spawns one row per benefit; the row index i is passed on to the row's SetData.
            var go = poolBenefit.AddChild(GridBenefit.gameObject);
            AvalonArtifactBenefitTipComponent comp = go.GetComponent<AvalonArtifactBenefitTipComponent>();
            comp.SetData(avalonInfo, i, benefit, null);
            Utils.SetActive(comp.gameObject, true);
            componentList.Add(comp);
        }
        // Layout runs after all content is filled: the grid first, then the craft buttons, then
        // the table and scroll view, so that each measures its final children.
        GridBenefit.Reposition();

        UpdateCraftRequirements();

        Table.Reposition();
        ScrollView.ResetPosition();

        UpdateActivateRequirements();
    }

    /// <summary>
    /// Artifacts take one button per material with a positive amount. For materials (A,3), (B,0),
    /// (C,5), two buttons are spawned, labelled "3" and "5". Emblems always get a single essence
    /// button that shows EssenceContains with a fixed texture. For any other type, no button is
    /// requested and only the grid is repositioned.
    /// </summary>
    void UpdateCraftRequirements()
    {
        List<RequireComponentData.RequireElement> reqList = new List<RequireComponentData.RequireElement>();
        if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Artifacts)
        {
            var craftList = avalonInfo.ConsumeMaterials.GetMaterials();
            for (int i = 0; i < craftList.Count; i++)
            {
                Materials.MaterialElement element = craftList[i];
                if (element.amount > 0)
                {
                    reqList.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.AVALON_ARTIFACTS, element.amount, element.internalID, true));
                }
            }
            int count = reqList.Count;
            craftRePrefabPool.GetSpawnCount<ConstructionRequirementBtn>(count, ref _craftRequirmentList);
            for (int i = 0; i < count; i++)
            {
                // A material whose item is not found in DB_Items leaves its button's icon and
                // label untouched by this loop.
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(reqList[i].internalID);
                if (itemInfo != null)
                {
                    BuilderFactory.Instance.HandyBuild(_craftRequirmentList[i].mIcon, itemInfo.ImagePath, null, true, false, string.Empty);
                    _craftRequirmentList[i].mRequirementLabel.text = reqList[i].need.ToString();
                }
            }
        }
        else if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Emblem)
        {
            reqList.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE, avalonInfo.EssenceContains, 0, true));

            int count = reqList.Count;
            craftRePrefabPool.GetSpawnCount<ConstructionRequirementBtn>(count, ref _craftRequirmentList);
            for (int i = 0; i < count; i++)
            {
                string itemImagePath = "Texture/ItemIcons/emblem_essence";
                BuilderFactory.Instance.HandyBuild(_craftRequirmentList[i].mIcon, itemImagePath, null, true, false, string.Empty);
                _craftRequirmentList[i].mRequirementLabel.text = reqList[i].need.ToString();
            }
        }
        carftReqGrid.Reposition();
    }

    /// <summary>
    /// Builds exactly one requirement, LearningItemValue of LearningItemID: as AVALON_ARTIFACTS for
    /// artifacts and as ESSENCE_BOOK for emblems. For any other type, an empty list is fed.
    /// </summary>
    void UpdateActivateRequirements()
    {
        List<RequireComponentData.RequireElement> reqList = new List<RequireComponentData.RequireElement>();
        if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Artifacts)
        {
            reqList.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.AVALON_ARTIFACTS, avalonInfo.LearningItemValue, avalonInfo.LearningItemID, true));
        }
        else if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Emblem)
        {
            reqList.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE_BOOK, avalonInfo.LearningItemValue, avalonInfo.LearningItemID, true));
        }

        activateRequire.FeedData(new RequireComponentData(BagType.None, reqList));
        activateRequire.grid.Reposition();
    }
}
