/*
 * A not-enough-currency popup that reuses NotEnoughResourcePopUp's OpenParameter and view, so both
 * popups take the same data and show the same buttons. The action button sums the gold cost of
 * every needed entry and either passes that total to the caller's callback or shows the
 * not-enough-gold tip. The get-more button opens the recommended IAP package of the first entry.
 */
using UnityEngine;
using UI;

public class NotEnoughHolidayCurrencyPopUp : UI.Popup
{
    public NotEnoughResourcePopUpView mainView;
    private NotEnoughResourcePopUp.OpenParameter _openParameter;

    public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(gameObject, true);
        _openParameter = orgParam as NotEnoughResourcePopUp.OpenParameter;
        mainView.SetData(_openParameter);
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    public void OnClickActionBtn()
    {
        // Example: costs 12.5 and 30 give 42.5; with Currency 40 the tip is shown and the callback
        // is not called. The sum is not rounded, unlike the floored price the view displays.
        double costAllGold = 0;
        for (int i = 0, length = _openParameter.needResourceVOList.Count; i < length; i++)
        {
            costAllGold += _openParameter.needResourceVOList[i].costGold;
        }
        if (PlayerData.inst.hostPlayer.Currency >= costAllGold)
        {
            if (null != _openParameter.clickActionBtnCallBack)
            {
                _openParameter.clickActionBtnCallBack(costAllGold);
            }
        }
        else
        {
            OperationTrace.TraceClickGetMoreButton(name);
            Utils.ShowNotEnoughGoldTip();
        }
        // The popup closes whether or not the purchase callback ran.
        OnClickCloseBtn();
    }

    public void OnClickGetMoreBtn()
    {
        OnClickCloseBtn();
        IAPRecommendedPackageDialog.Parameter param = new IAPRecommendedPackageDialog.Parameter();
        // Only the first entry's package is offered, so the list must hold at least one entry.
        param.package = _openParameter.needResourceVOList[0].IAPpackage;
        param.fixPackage = true;
        UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", param, true, true, true);
    }

    public void OnClickSureBtn()
    {
        OnClickCloseBtn();
    }
}
