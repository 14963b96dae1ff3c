using UI;
using UnityEngine;

/// <summary>
/// Dialog of the ways to get more steel; shows the player's steel and the store package offered
/// with it.
/// </summary>
public class SteelItemsDlg : Dialog
{
    public class OpenParameter : Dialog.DialogParameter
    {
        public IAPStorePackage IAPpackage;
    }

    public UILabel steelCount;

    private IAPStorePackage _package;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        OpenParameter param = orgParam as OpenParameter;
        _package = param != null ? param.IAPpackage : null;
        steelCount.text = Utils.FormatThousands((PlayerData.inst.userData != null ? PlayerData.inst.userData.currency.steel : 0).ToString());
    }

    public void OnClickPackage()
    {
        if (_package != null)
        {
            AvalonArtifactManager.ShowIAPByGroupID(_package.group.internalId);
        }
    }
}
