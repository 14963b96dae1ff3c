/*
 * Drives the handbook detail panel for one item. It shows the activate view while the item is
 * unlearned and the craft view once IsLearned is true. Only the visible sub-view receives the
 * data, and the action button label follows the same flag.
 */
using UnityEngine;

public class BuildingStatueHandbookInfoView : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent IconFrom;
    public AvalonArtifactCraftIconComponent IconTo;

    public BuildingStatueActivateView activeteView;
    public BuildingStatueCraftView craftView;

    public UILabel LabelButton;

    private AvalonArtifactComponentData _curData;

    public void SetData(AvalonArtifactComponentData curData)
    {
        // Stored first because UpdateIcons reads _curData, not the argument.
        _curData = curData;
        UpdateIcons();
        NGUITools.SetActive(activeteView.gameObject, !curData.IsLearned);
        NGUITools.SetActive(craftView.gameObject, curData.IsLearned);
        if (curData.IsLearned)
        {
            craftView.SetData(curData);
        }
        else
        {
            activeteView.SetData(curData);
        }
        // The button reads as forge for learned items and as activate otherwise.
        LabelButton.text = Utils.XLAT(curData.IsLearned ? "id_forge" : "id_activate_button");
    }

    /// <summary>
    /// Both icons show the same item. IconFrom's scroll sprite is always on, while IconTo's scroll
    /// and IconFrom's mask appear only while the item is unlearned. IconTo never shows a mask.
    /// </summary>
    private void UpdateIcons()
    {
        BuilderFactory.Instance.HandyBuild(IconFrom.TexIcon, _curData.ItemInfo.ImagePath);
        BuilderFactory.Instance.HandyBuild(IconTo.TexIcon, _curData.ItemInfo.ImagePath);
        IconFrom.LabelName.text = _curData.ItemInfo.LocName;
        IconFrom.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(_curData.ItemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(IconFrom.TexFrame, _curData.ItemInfo.QualityImagePath);
        IconTo.LabelName.text = _curData.ItemInfo.LocName;
        IconTo.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(_curData.ItemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(IconTo.TexFrame, _curData.ItemInfo.QualityImagePath);

        NGUITools.SetActive(IconFrom.SpriteScroll.gameObject, true);
        NGUITools.SetActive(IconTo.SpriteScroll.gameObject, !_curData.IsLearned);
        NGUITools.SetActive(IconFrom.SpriteMask.gameObject, !_curData.IsLearned);
        NGUITools.SetActive(IconTo.SpriteMask.gameObject, false);
    }

    /// <summary>
    /// Lets the panel refresh the activation cost without a full SetData.
    /// </summary>
    public void UpdateRequirements(long learningItemId, long learningItemValue)
    {
        activeteView.UpdateRequirements(learningItemId, learningItemValue);
    }
}
