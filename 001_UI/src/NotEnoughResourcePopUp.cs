/*
 * A popup shown when the player lacks resources. OnOpen hands the OpenParameter to the view, and
 * the view decides which single button appears from needResourceState. The action button totals
 * the gold cost of all needed entries, checks it against the player's currency, and then either
 * calls the caller's callback with the total or shows the not-enough-gold tip. Every button
 * handler closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class NotEnoughResourcePopUp : UI.Popup
{
    public NotEnoughResourcePopUpView mainView;
    private OpenParameter _openParameter;

    public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(gameObject, true);
        _openParameter = orgParam as OpenParameter;
        mainView.SetData(_openParameter);
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
    public void OnClickActionBtn()
    {
        // Example: costs 7.6 and 2.5 total 10.1, so Currency 10 fails the check even though the
        // view shows a price of 10.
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
        OnClickCloseBtn();
    }

    public void OnClickGetMoreBtn()
    {
        OnClickCloseBtn();
        IAPRecommendedPackageDialog.Parameter param = new IAPRecommendedPackageDialog.Parameter();
        // The IAP dialog is opened with the first entry's package, fixed so the dialog offers only
        // that one.
        param.package = _openParameter.needResourceVOList[0].IAPpackage;
        param.fixPackage = true;
        UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", param, true, true, true);
    }

    public void OnClickSureBtn()
    {
        OnClickCloseBtn();
    }

    /// <summary>
    /// Callers fill this in; the view reads title, content, the list and the state, and shows the
    /// action text only in the all-gold state.
    /// </summary>
    public class OpenParameter : PopupParameter
    {
        /// <summary>
        /// Selects which one of the action, get-more or sure buttons the view shows.
        /// </summary>
        public NeedResourceState needResourceState;
        public string title;
        public string content;
        public List<ResourceVO> needResourceVOList;
        public string action;

        /// <summary>
        /// Receives the unrounded total gold cost when the player can afford it.
        /// </summary>
        public System.Action<double> clickActionBtnCallBack;
    }
}
