/*
 * Shows the King's Road chest exchange list and a countdown for claiming rewards. The list is
 * rebuilt from KingsRoadMgr.GetChestList whenever the King's Road data or any item changes. The
 * tip label is refreshed every second. Subscriptions are added in _Open and removed in OnClose. A
 * "pause" or "close" activity message closes the popup and clears the manager's data.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// King's road exchange Popup
/// </summary>
public class KingsRoadExchangePopDlg : UI.Popup
{
    public KingsRoadExchangeView _ExchangeView;
    public UILabel _Tips;

    protected override void _Open(UI.UIControler.UIParameter orgParam)
    {
        base._Open(orgParam);
        RefreshTimeLabel();
        _ExchangeView.SetData(KingsRoadMgr.Instance.GetChestList());

        KingsRoadMgr.Instance.OnKingsRoadDBUpdate += OnDataUpdate;
        DB.DBManager.inst.DB_Item.onDataUpdated += OnItemUpdate;

        Oscillator.Instance.secondEvent += OnSecond;
        MessageHub.inst.GetPortByAction("kings_road_activity").AddEvent(OnActivityState);
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        KingsRoadMgr.Instance.OnKingsRoadDBUpdate -= OnDataUpdate;
        DB.DBManager.inst.DB_Item.onDataUpdated -= OnItemUpdate;
        Oscillator.Instance.secondEvent -= OnSecond;
        MessageHub.inst.GetPortByAction("kings_road_activity").RemoveEvent(OnActivityState);
    }

    protected void OnActivityState(object data)
    {
        Hashtable resultHash = data as Hashtable;
        if (resultHash.ContainsKey("action"))
        {
            // "init" and "resume" are ignored. "pause" and "close" close the popup and then clear
            // all King's Road data.
            switch (resultHash["action"] as string)
            {
                case "init":
                    break;
                case "resume":
                    break;
                case "pause":
                case "close":
                    UI.UIManager.inst.ClosePopup(ID);
                    KingsRoadMgr.Instance.ClearAllData();
                    break;
            }
        }
    }

    public void OnCloseClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    protected void OnSecond(int serverTime)
    {
        RefreshTimeLabel();
    }
    protected void OnDataUpdate()
    {
        _ExchangeView.SetData(KingsRoadMgr.Instance.GetChestList());
    }

    /// <summary>
    /// Any item change rebuilds the whole list, whatever the item id, since the score held may have
    /// changed.
    /// </summary>
    protected void OnItemUpdate(long itemId)
    {
        OnDataUpdate();
    }

    protected void RefreshTimeLabel()
    {
        var missionEndTime = KingsRoadMgr.Instance.GetMissionEndTime();
        var awardEndTime = KingsRoadMgr.Instance.GetAwardEndTime();
        // The label changes only in the claim window, strictly after the mission end and before
        // the award end. With the mission ending at 1000, awards ending at 4600 and server time
        // 1200, 3400 seconds are shown. Outside that window the label keeps its last text.
        if (NetServerTime.inst.ServerTimestamp < awardEndTime && NetServerTime.inst.ServerTimestamp > missionEndTime)
        {
            var leftTime = awardEndTime - NetServerTime.inst.ServerTimestamp;
            _Tips.text = Utils.XLATParam("event_king_road_claim_reward", Utils.FormatTime1(leftTime));
        }
    }
}
