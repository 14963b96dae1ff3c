using System;
using UI;

/// <summary>
/// Asks whether to go on into another kingdom when the view crosses into it: Okay goes on, No goes
/// back. Only one shows at a time (IsOneShowing).
/// </summary>
public class SwitchKingdomPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long kingdomID;
        public Action onOkay;
        public Action onNo;
    }

    public static bool IsOneShowing { get; private set; }

    public UILabel Content;
    public UIButton OkayButton;
    public UIButton NoButton;

    private Parameter _param;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        _param = orgParam as Parameter;
        IsOneShowing = true;
        Content.text = Utils.XLAT("kingdom_switch_confirm_description", "0", _param.kingdomID);
        EventDelegate.Set(OkayButton.onClick, OnOkayPressed);
        EventDelegate.Set(NoButton.onClick, OnNoPressed);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        IsOneShowing = false;
    }

    public void OnOkayPressed()
    {
        Action action = _param.onOkay;
        UIManager.inst.ClosePopup(ID);
        if (action != null)
            action();
    }

    public void OnNoPressed()
    {
        Action action = _param.onNo;
        UIManager.inst.ClosePopup(ID);
        if (action != null)
            action();
    }
}
