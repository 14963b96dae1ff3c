/*
 * On open it subscribes to the record response, sends the request and blanks the main view. The
 * response handler reads the log DB and shows every entry except Done ones. Closing unsubscribes
 * before disposing the view.
 */
using UI;
using DB;
using System.Collections.Generic;

public class KMKingdomRecordPopup : Popup
{
    public KMKingdomRecordMainView mainView;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        // The handler is attached before the request is sent, so it is already in place when the
        // response is raised.
        KMQuestManager.Instance.OnResponseGetRecord += OnResponseGetRecord;
        KMQuestManager.Instance.RequestKingdomQuestGetRecord();
        NGUITools.SetActive(gameObject, true);
        mainView.SetData();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        KMQuestManager.Instance.OnResponseGetRecord -= OnResponseGetRecord;
        mainView.Dispose();
        base.OnClose(orgParam);
    }

    private void OnResponseGetRecord()
    {
        List<KingdomQuestLogData> logDataList = DBManager.inst.DB_KingdomQuestLog.GetDataList();
        mainView.SetData(logDataList.FindAll(x => x.state != DB.UserKingdomQuestData.QuestState.Done));
    }
}
