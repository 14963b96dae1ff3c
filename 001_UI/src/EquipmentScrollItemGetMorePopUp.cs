/*
 * A confirmation popup with two exits. One opens the item store dialog and the other runs a
 * callback supplied by whoever opened the popup. Both close the popup first. Closing by any route
 * calls RequireResourceManager.SetEquipmentLayoutRemind when the view's toggle is checked.
 */
using System;
using UnityEngine;

public class EquipmentScrollItemGetMorePopUp : UI.Popup {
    public EquipmentScrollItemGetMorePopUpView mainView;
    private Action _onClickGetMore;

    public override void OnOpen(UI.UIControler.UIParameter orgParam = null) {
        base.OnOpen(orgParam);
        // The parameter is expected to be an OpenParameter; its callback is kept for
        // OnClickGetMore, and a null callback makes that button only close the popup.
        OpenParameter param = orgParam as OpenParameter;
        _onClickGetMore = param.onClickGetMore;
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam) {
        base.OnClose(orgParam);
    }

    public void OnClickGoBag() {
        OnClickCloseBtn();
        UI.UIManager.inst.OpenDlg("ItemStore/ItemStoreDlg");
    }

    public void OnClickGetMore() {
        OnClickCloseBtn();
        if(_onClickGetMore != null) {
            _onClickGetMore();
        }
    }

    public void OnClickCloseBtn() {
        // This runs on every close path, including the two action buttons, because both call this
        // method before doing their own work.
        if (mainView.toggle.value) {
            RequireResourceManager.Instance.SetEquipmentLayoutRemind();
        }

        base.OnClickCloseBtn();
    }
    public class OpenParameter : PopupParameter {
        public Action onClickGetMore;
    }
}
