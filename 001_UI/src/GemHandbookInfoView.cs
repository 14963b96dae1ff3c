/*
 * Switches a handbook detail panel between its activate and craft states according to whether the
 * entry is learned, and draws the from and to icons above them. Only the visible sub-view receives
 * the entry, so the hidden one keeps its previous contents. The entry is kept in _curData for
 * UpdateIcons.
 */
using UICompnent;
using UnityEngine;
public class GemHandbookInfoView : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent IconFrom;
    public AvalonArtifactCraftIconComponent IconTo;
    public GemHandbookActivateView activeteView;
    public GemHandbookCraftView craftView;
    public UILabel LabelButton;
    AvalonArtifactComponentData _curData;
    public void SetData(AvalonArtifactComponentData curData)
    {
        _curData = curData;
        UpdateIcons();
        // Exactly one of the two views is active: an unlearned entry shows activation and a
        // learned one shows crafting.
        NGUITools.SetActive(activeteView.gameObject, !curData.IsLearned);
        NGUITools.SetActive(craftView.gameObject, curData.IsLearned);
        if (curData.IsLearned)
            craftView.SetData(curData);
        else
            activeteView.SetData(curData);
        // The button label is the forge text for learned entries and the activate text otherwise.
        this.LabelButton.text = Utils.XLAT(curData.IsLearned ? "id_forge" : "id_activate_button");
    }
    void UpdateIcons()
    {
        BuilderFactory.Instance.HandyBuild(this.IconFrom.TexIcon, _curData.ItemInfo.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(this.IconTo.TexIcon, _curData.ItemInfo.ImagePath, null);
        this.IconFrom.LabelName.text = _curData.ItemInfo.LocName;
        this.IconFrom.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(_curData.ItemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(this.IconFrom.TexFrame, _curData.ItemInfo.QualityImagePath, null);
        this.IconTo.LabelName.text = _curData.ItemInfo.LocName;
        this.IconTo.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(_curData.ItemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(this.IconTo.TexFrame, _curData.ItemInfo.QualityImagePath, null);

        // Both icons show the same item and differ only in overlays. For an unlearned entry the
        // From icon is masked and the To icon shows its scroll; for a learned one, neither mask
        // nor the To scroll is shown.
        NGUITools.SetActive(this.IconFrom.SpriteScroll.gameObject, true);
        NGUITools.SetActive(this.IconTo.SpriteScroll.gameObject, !_curData.IsLearned);
        NGUITools.SetActive(this.IconFrom.SpriteMask.gameObject, !_curData.IsLearned);
        NGUITools.SetActive(this.IconTo.SpriteMask.gameObject, false);
    }
    /// <summary>
    /// Forwards to the activate view whichever view is currently visible.
    /// </summary>
    public void UpdateRequirements(long learningItemId, long learningItemValue)
    {      
        this.activeteView.UpdateRequirements(learningItemId, learningItemValue);
    }
}
