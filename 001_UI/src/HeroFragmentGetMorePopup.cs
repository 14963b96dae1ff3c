// 精灵王碎片获取弹窗

using UI;
using UnityEngine;

/// <summary>
/// Hero fragment get more popup.
/// </summary>
public class HeroFragmentGetMorePopup : Popup {

    /// <summary>
    /// Carries the hero id into the popup through OnShow.
    /// </summary>
    public class Parameter : PopupParameter {
        public long legendId;
    }

    [SerializeField]
    private HeroFragmentGetMoreSlot _getSlot;

    [SerializeField]
    private HeroFragmentGetMoreSlot _buySlot;

    private long _legendId;

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);

        // If the parameter is missing or of another type, _legendId keeps the value from the
        // previous show.
        var param = orgParam as Parameter;
        if (param != null) {
            _legendId = param.legendId;
        }

        UpdateUI();
    }

    public void OnCloseClick() {
        UIManager.inst.ClosePopup(ID);
    }

    private void UpdateUI() {
        // Neither slot gets data; HeroFragmentGetMoreSlot uses only the index, where 0 means
        // recruit and 1 means buy.
        _getSlot.SetData(0, null);
        _buySlot.SetData(1, null);
    }
}
