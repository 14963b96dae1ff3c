/*
 * Fills the crafting detail panel for one handbook entry with its benefit rows and its craft cost,
 * built on the same pooled-row scheme as the activation panel. Init must run before SetData to
 * register the hidden template with poolBenefit. Unlike the activation panel, the cost is fed to a
 * RequireComponent and no icon or activation requirement is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvalonArtifactCrafting : MonoBehaviour
{
    public AvalonArtifactBenefitTipComponent PrefabBenefitComponent;
    public UIScrollView ScrollView;
    public UIGrid GridBenefit;
    public UICompnent.RequireComponent require;
    public UITable Table;

    GameObjectPool poolBenefit = new GameObjectPool();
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

        // The previous entry's rows go back to the pool before new ones are spawned, so rows never
        // accumulate across entries.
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
            var go = poolBenefit.AddChild(GridBenefit.gameObject);
            AvalonArtifactBenefitTipComponent comp = go.GetComponent<AvalonArtifactBenefitTipComponent>();
            comp.SetData(avalonInfo, i, benefit, null);
            Utils.SetActive(comp.gameObject, true);
            componentList.Add(comp);
        }
        // Repositioned in this order so that the table and scroll view measure the final benefit
        // and cost content.
        GridBenefit.Reposition();

        UpdateCraftRequirements();

        Table.Reposition();
        ScrollView.ResetPosition();
    }

    /// <summary>
    /// Artifacts list each material with a positive amount; emblems list one essence cost equal to
    /// EssenceContains. Any other type feeds an empty list.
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
        }
        else if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Emblem)
        {
            reqList.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE, avalonInfo.EssenceContains, 0, true));
        }
        require.FeedData(new RequireComponentData(BagType.None, reqList));
        require.grid.Reposition();
    }
}
