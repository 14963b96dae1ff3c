/*
 * Confirmation popup for a diamond purchase. OnOpen takes the cost and callback from its Parameter
 * and writes the thousands-formatted cost into both the localized description and the cost label.
 * Confirm runs the callback, if set, and then closes the popup; close only closes it, so the
 * callback does not run.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class CostDiamondConfirmPopup : UI.Popup
{
    [SerializeField]
    private UILabel _labelDescription;
    [SerializeField]
    private UILabel _labelDiamondCost;

    private Parameter _parameter;

    public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        // The popup must be opened with a Parameter; anything else leaves this null and the next
        // lines throw.
        this._parameter = orgParam as Parameter;

        var param = new Dictionary<string, string>()
        {
            {"0",Utils.FormatThousands(_parameter.DiamondCost.ToString())}
        };
        _labelDescription.text = ScriptLocalization.GetWithPara("iap_ly_buy_pack_description", param, true);
        _labelDiamondCost.text = Utils.FormatThousands(_parameter.DiamondCost.ToString());
    }

    public void OnButtonConfirmClicked()
    {
        if (_parameter.ConfirmCallback != null)
        {
            _parameter.ConfirmCallback();
        }

        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnButtonCloseClicked()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public class Parameter : PopupParameter
    {
        public long DiamondCost;
        public System.Action ConfirmCallback;
    }
}
