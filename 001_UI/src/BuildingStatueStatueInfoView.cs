/*
 * Fills the panel for an owned statue: its name coloured by quality, the description, icon and
 * frame, one pooled tip per benefit, and the action buttons. Equip and remove swap depending on
 * whether the statue is embedded (Pos > 0). Upgrade is greyed unless IsUpgradeable passes and
 * shows a red dot when CanUpgrade does, while decompose is greyed while the statue is embedded, in
 * line with the dialog's refusal to dismantle embedded statues.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingStatueStatueInfoView : MonoBehaviour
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
        BuilderFactory.Instance.HandyBuild(iconTexture, curData.ItemInfo.ImagePath);
        BuilderFactory.Instance.HandyBuild(frameTexture, Utils.GetQualityImagePath(curData.ItemInfo.Quality));

        List<Benefits.BenefitValuePair> valuePairList = curData.ArtifactInfo.GetBenefits();
        int valuePairCount = valuePairList.Count;
        // The pooled tips are resized to the benefit count, and each tip receives its benefit
        // index along with its value pair.
        benefitPrefabPool.GetSpawnCount<AvalonArtifactBenefitTipComponent>(valuePairCount, ref _benefitTipComponents, true);
        for (int i = 0; i < valuePairCount; i++)
        {
            _benefitTipComponents[i].SetData(curData.ArtifactInfo,i,valuePairList[i], null);
        }
        grid.Reposition();

        bool isEquip = curData.Pos > 0;
        NGUITools.SetActive(equipBtn.gameObject, !isEquip);
        NGUITools.SetActive(removeBtn.gameObject, isEquip);
        NGUITools.SetActive(updataBtnRedPoint, BuildingStatueManager.Instance.CanUpgrade(curData.ArtifactInfo));
        updateBtnGray.SetGray(!BuildingStatueManager.Instance.IsUpgradeable(_curData.ArtifactInfo.InternalID), true);
        decomposeBtnGray.SetGray(isEquip, true);
    }
}
