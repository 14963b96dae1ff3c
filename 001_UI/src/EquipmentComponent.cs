/*
 * Shows one piece of equipment from its EquipmentComponentData. Init builds the item's image into
 * icon and the quality frame into background. Dispose releases both textures, so every Init should
 * be followed by a Dispose.
 */
using UnityEngine;

/// <summary>
/// Equipment tile: the piece's icon on its quality frame, and a selection mark.
/// </summary>
public class EquipmentComponent : ComponentRenderBase
{
    public UITexture icon;
    public UITexture background;
    public GameObject selected;

    public EquipmentComponentData componentData;

    public override void Init()
    {
        componentData = data as EquipmentComponentData;
        BuilderFactory.Instance.Build(icon, componentData.itemInfo.ImagePath);
        BuilderFactory.Instance.Build(background, componentData.equipmentInfo.QualityImagePath);
    }

    public override void Dispose()
    {
        BuilderFactory.Instance.Release(icon);
        BuilderFactory.Instance.Release(background);
    }

    /// <summary>
    /// Write-only; does nothing when no selection mark object is set.
    /// </summary>
    public bool Select
    {
        set
        {
            if (selected != null)
            {
                selected.SetActive(value);
            }
        }
    }
}
