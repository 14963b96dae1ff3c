using UI;

/// <summary>The boost items list ("Boost/Boosts_Items"), opened on a tab (Type) and a kind of boost (SubType).</summary>
public class BoostsItemsDlg : Dialog
{
    public class BoostListDialogParameter : DialogParameter
    {
        public BoostCategory Type;
        public BoostType SubType;
    }

    public UILabel titleLabel;

    public BoostCategory CurrentCategory { get; private set; }
    public BoostType CurrentType { get; private set; }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        BoostListDialogParameter param = orgParam as BoostListDialogParameter;
        if (param == null)
            return;
        CurrentCategory = param.Type;
        CurrentType = param.SubType;
        titleLabel.text = Utils.XLAT("boost_" + CurrentType);
    }
}
