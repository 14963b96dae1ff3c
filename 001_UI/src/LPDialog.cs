using UI;

/// <summary>Link to a dialog by its path (dType): opens it unless it is open already.</summary>
public class LPDialog : LPBase
{
    public string dType;

    public override void Execute(LinkerHub hub)
    {
        if (string.IsNullOrEmpty(dType) || UIManager.inst.IsDlgExist(dType))
            return;
        UIManager.inst.OpenDlg(dType);
    }
}
