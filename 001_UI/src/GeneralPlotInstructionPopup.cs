using UI;

/// <summary>
/// Tells an event's story: its title, its text and a picture over them.
/// </summary>
public class GeneralPlotInstructionPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string tile;
        public string description;
        public string bgPath;
    }

    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UITexture bgTexture;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = param.tile;
        descriptionLabel.text = param.description;
        BuilderFactory.Instance.HandyBuild(bgTexture, param.bgPath, null);
    }
}
