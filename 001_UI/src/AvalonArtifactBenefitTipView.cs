using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An owned artifact (or emblem) picked in the treasury: its picture, name and benefits, and the
/// button that wears it in the slot shown, or takes it off when it is the one worn there.
/// </summary>
public class AvalonArtifactBenefitTipView : MonoBehaviour
{
    public UITexture TexIcon;
    public UITexture TexFrame;
    public UILabel LabelName;
    public PrefabPool BenefitPrefabPool;
    public UIGrid GridBenefit;
    public UIButton ButtonEquip;
    public UILabel LabelButton;

    private List<AvalonArtifactBenefitTipComponent> _benefitList;
    private AvalonArtifactComponentData _data;
    private UIPanel _panel;

    public UIPanel Panel
    {
        get
        {
            if (_panel == null)
                _panel = GetComponent<UIPanel>();
            return _panel;
        }
    }

    public void Init()
    {
        UIEventListener.Get(ButtonEquip.gameObject).onClick = OnEquipClick;
    }

    public void Dispose()
    {
        UIEventListener.Get(ButtonEquip.gameObject).onClick = null;
        _data = null;
    }

    public void SetData(AvalonArtifactComponentData data)
    {
        _data = data;
        IHandbookInfo info = data.ArtifactInfo;
        ItemStaticInfo itemInfo = data.ItemInfo;
        LabelName.text = itemInfo.LocName;
        LabelName.color = EquipmentManager.Instance.GetColorWithQuality(itemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(TexIcon, itemInfo.ImagePath);
        BuilderFactory.Instance.HandyBuild(TexFrame, itemInfo.QualityImagePath);

        List<Benefits.BenefitValuePair> benefits = info.GetBenefits();
        BenefitPrefabPool.GetSpawnCount(benefits.Count, ref _benefitList, true);
        for (int i = 0; i < benefits.Count; i++)
        {
            _benefitList[i].SetData(info, i, benefits[i]);
        }
        GridBenefit.Reposition();

        LabelButton.text = Utils.XLAT(data.Pos > 0 ? "equipment_storage_remove_button" : "equipment_storage_equip_button");
    }

    /// <summary>Item 0 empties the slot; the slot is the card's own when worn, else the one shown.</summary>
    private void OnEquipClick(GameObject go)
    {
        if (_data == null)
            return;
        AvalonArtifactManager manager = AvalonArtifactManager.Instance;
        long slot = manager.AvalonType == AvalonType.Emblem ? manager.CurrentSelectPos : manager.CurrentPos;
        if (_data.Pos > 0)
            manager.RequestEmbedOrRemove(0, _data.Pos);
        else
            manager.RequestEmbedOrRemove(_data.ArtifactInfo.ItemID, slot);
    }
}
