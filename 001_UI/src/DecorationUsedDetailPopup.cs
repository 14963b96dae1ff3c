/*
 * Popup showing the name, description, icon and quality frame of the item named by
 * Parameter.ItemID. Confirm closes this popup and the current dialog, then opens the castle
 * decoration dialog.
 */
using UnityEngine;
using UI;

public class DecorationUsedDetailPopup : Popup
{
    public UITexture TexIcon;
    public UITexture TexFrame;
    public UILabel LabelName;
    public UILabel LabelDesc;
    public UIButton ButtonConfirm;

    public class Parameter : PopupParameter
    {
        public long ItemID;
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // param is used without a null check, so orgParam is expected to be a Parameter.
        var param = orgParam as Parameter;

        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(param.ItemID);
        LabelName.text = item.LocName;
        LabelDesc.text = item.LocDescription;
        BuilderFactory.Instance.HandyBuild(TexIcon, item.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(TexFrame, item.QualityImagePath, null);
        // Bound on each show and cleared in OnHide, so only one handler is attached while visible.
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnConfirm;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
    }

    public void OnCloseButtonPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void OnConfirm(GameObject go)
    {
        // Order matters: the popup closes, then the dialog beneath, then the decoration dialog
        // opens.
        UIManager.inst.ClosePopup(ID, null);
        UIManager.inst.CloseDlg(null);
        UIManager.inst.OpenDlg("CastleDecorationDlg");        
    }
}
