/*
 * Handbook detail for one emblem. Both icons show the same item, and their scroll and mask sprites
 * mark whether it is learned. Exactly one of the activate view (not learned) or the craft view
 * (learned) is shown and given the data. The action button reads forge for a learned emblem and
 * activate otherwise.
 */
using UnityEngine;
using DB;

public class DragonEmblemHandbookInfoView : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent IconFrom;
    public AvalonArtifactCraftIconComponent IconTo;
    public DragonEmblemActivateView activeteView;
    public DragonEmblemCraftView craftView;
    public UILabel LabelButton;

    private AvalonArtifactComponentData _curData;

    public void SetData(AvalonArtifactComponentData curData)
    {
        // Stored before UpdateIcons runs, because UpdateIcons reads _curData.
        _curData = curData;

        UpdateIcons();

        NGUITools.SetActive(activeteView.gameObject, !curData.IsLearned);
        NGUITools.SetActive(craftView.gameObject, curData.IsLearned);

        // Only the visible view is filled, so the hidden one keeps whatever it showed last.
        if (curData.IsLearned)
        {
            craftView.SetData(curData);
        }
        else
        {
            activeteView.SetData(curData);
        }

        LabelButton.text = Utils.XLAT(curData.IsLearned ? "id_forge" : "id_activate_button"); 
    }

    private void UpdateIcons()
    {
        BuilderFactory.Instance.HandyBuild(IconFrom.TexIcon, _curData.ItemInfo.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(IconTo.TexIcon, _curData.ItemInfo.ImagePath, null);

        IconFrom.LabelName.text = _curData.ItemInfo.LocName;
        IconFrom.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(_curData.ItemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(IconFrom.TexFrame, _curData.ItemInfo.QualityImagePath, null);

        IconTo.LabelName.text = _curData.ItemInfo.LocName;
        IconTo.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(_curData.ItemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(IconTo.TexFrame, _curData.ItemInfo.QualityImagePath, null);

        // From always shows its scroll and is masked while the emblem is unlearned; To shows its
        // scroll only while unlearned and is never masked.
        NGUITools.SetActive(IconFrom.SpriteScroll.gameObject, true);
        NGUITools.SetActive(IconTo.SpriteScroll.gameObject, !_curData.IsLearned);
        NGUITools.SetActive(IconFrom.SpriteMask.gameObject, !_curData.IsLearned);
        NGUITools.SetActive(IconTo.SpriteMask.gameObject, false);
    }

    /// <summary>
    /// Refreshes only the activate view's learning requirement, without redoing the icons.
    /// </summary>
    public void UpdateRequirements(long learningItemId, long learningItemValue)
    {
        activeteView.UpdateRequirements(learningItemId, learningItemValue);
    }
}
