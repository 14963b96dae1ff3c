/*
 * Shows the detail card for a single gem: its name coloured by quality, description, icon, frame,
 * benefit rows and the state of its action buttons. The equip and remove pair and the decompose
 * gray state all come from the gem's position. The upgrade hints come from the artifact manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemInfoView : MonoBehaviour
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

    List<AvalonArtifactBenefitTipComponent> _benefitTipComponents;
    AvalonArtifactComponentData _curData;
    public void SetData(AvalonArtifactComponentData curData)
    {
        _curData = curData;
        this.nameLabel.text = curData.ItemInfo.LocName;
        this.nameLabel.color = EquipmentManager.Instance.GetColorWithQuality(curData.ItemInfo.Quality);
        desclabel.text = Utils.XLATNoParam(curData.ItemInfo.Loc_Description_Id);
        BuilderFactory.Instance.HandyBuild(this.iconTexture, curData.ItemInfo.ImagePath, null, true, false);
        BuilderFactory.Instance.HandyBuild(this.frameTexture, Utils.GetQualityImagePath(curData.ItemInfo.Quality), null, true, false);
        List<Benefits.BenefitValuePair> list = curData.ArtifactInfo.GetBenefits();
        int count = list.Count;
        benefitPrefabPool.GetSpawnCount(count, ref _benefitTipComponents, true);
        for (int i = 0; i < count; i++)
            _benefitTipComponents[i].SetData(curData.ArtifactInfo, i, list[i]);
        grid.Reposition();      
        // A Pos above zero counts as equipped: Pos 2 shows Remove and grays Decompose, while Pos 0
        // shows Equip and leaves Decompose active.
        bool isEquip = this._curData.Pos > 0;
        NGUITools.SetActive(this.equipBtn.gameObject, !isEquip);
        NGUITools.SetActive(this.removeBtn.gameObject, isEquip);
        // The red point and the gray state are separate checks: CanUpgrade drives the hint, and
        // IsUpgradeable decides whether the button looks usable.
        NGUITools.SetActive(this.updataBtnRedPoint, AvalonArtifactManager.Instance.CanUpgrade(curData.ArtifactInfo.InternalID, curData.gemData));
        this.updateBtnGray.SetGray(!AvalonArtifactManager.Instance.IsUpgradeable(curData.ArtifactInfo.InternalID));
        this.decomposeBtnGray.SetGray(isEquip);
    }
}
