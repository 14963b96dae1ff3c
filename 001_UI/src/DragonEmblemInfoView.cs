/*
 * Detail panel for an owned emblem. It shows the name coloured by quality, the localized
 * description, the icon and quality frame, and one benefit tip per artifact benefit. Its button
 * states come from whether the emblem is equipped and whether it can be upgraded.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonEmblemInfoView : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel desclabel;
    public UITexture iconTexture;
    public UITexture frameTexture;
    public PrefabPool benefitPrefabPool;
    public UIGrid grid;
    public UIButton equipBtn;
    public UIButton removeBtn;
    public GameObject updataBtnRedPoint;
    public UIButtonGray updateBtnGray;
    public UIButtonGray decomposeBtnGray;

    private List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;
    private AvalonArtifactComponentData _curData;

    public void SetData(AvalonArtifactComponentData curData)
    {
        _curData = curData;

        nameLabel.text = curData.ItemInfo.LocName;
        nameLabel.color = EquipmentManager.Instance.GetColorWithQuality(curData.ItemInfo.Quality);
        desclabel.text = Utils.XLATNoParam(curData.ItemInfo.Loc_Description_Id, string.Empty, true);
        BuilderFactory.Instance.HandyBuild(iconTexture, curData.ItemInfo.ImagePath, null, true, false);
        // The frame comes from the item quality through Utils.GetQualityImagePath, while the
        // handbook views use the item's QualityImagePath.
        BuilderFactory.Instance.HandyBuild(frameTexture, Utils.GetQualityImagePath(curData.ItemInfo.Quality), null, true, false);

        List<Benefits.BenefitValuePair> values = curData.ArtifactInfo.GetBenefits();
        int totalValues = values.Count;
        benefitPrefabPool.GetSpawnCount(totalValues, ref _benefitTipComponents, true);
        for (int i = 0; i < totalValues; ++i)
        {
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, values[i], null);
        }

        grid.Reposition();

        // Pos above 0 counts as equipped; 0 or less shows the equip button instead of the remove
        // button.
        bool isEquiped = curData.Pos > 0;
        NGUITools.SetActive(equipBtn.gameObject, !isEquiped);
        NGUITools.SetActive(removeBtn.gameObject, isEquiped);

        // The red point follows CanUpgrade while the greying follows IsUpgradeable, two separate
        // checks; decompose is greyed while the emblem is equipped.
        NGUITools.SetActive(updataBtnRedPoint, AvalonArtifactManager.Instance.CanUpgrade(curData.ArtifactInfo.InternalID, null));
        updateBtnGray.SetGray(!AvalonArtifactManager.Instance.IsUpgradeable(_curData.ArtifactInfo.InternalID), true);
        decomposeBtnGray.SetGray(isEquiped, true);
    }
}
