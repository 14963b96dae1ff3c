/*
 * Popup shell that hosts a SeasonTicketLvlUpMainView on its own GameObject, creating and filling
 * the view on open and tearing it down on close.
 */
using UI;
using UnityEngine;


public class SeasonTicketLvlUpPopup : Popup
{
    public SeasonTicketLvlUpMainView mainView;
    public UIButton m_closeBtn;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(this.gameObject,true);
        mainView = SeasonTicketLvlUpMainView.Make(this.gameObject);
        mainView.OnOpen();
        mainView.SetData();
        
        m_closeBtn = transform.FindChild("Btn_Close").GetComponent<UIButton>();
        // Clearing the list first keeps repeated opens from stacking a second handler on the close
        // button.
        m_closeBtn.onClick.Clear();
        EventDelegate.Add(m_closeBtn.onClick,OnClickCloseBtn);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        mainView.OnClose();
        mainView = null;
        
        m_closeBtn.onClick.Clear();
    }

    private void OnSelectedHandler(int index)
    {
    }

    private void OnResponsePersonRankData(System.Collections.Generic.List<PersonRankData> rankDataList)
    {
    }
}
