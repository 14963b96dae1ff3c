/*
 * Shows the items earned by finished King's Road quests that have not yet been collected, as a
 * grid of amounts per item id. OK closes the popup, sends the ids of the quests in the done state
 * to the server in one batch request, then plays a collection animation. A "pause" or "close"
 * activity message closes the popup and clears the manager's data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingsRoadQuestItemPopDlg : UI.Popup
{
    public KingsRoadQuestItemPopView mView;
    protected override void _Open(UI.UIControler.UIParameter orgParam)
    {
        base._Open(orgParam);

        Dictionary<long, int> itemList = KingsRoadMgr.Instance.GetUnRewardItemList();

        mView.SetData(itemList);

        MessageHub.inst.GetPortByAction("kings_road_activity").AddEvent(OnActivityState);
    }

    protected override void _Close(UI.UIControler.UIParameter orgParam)
    {
        base._Close(orgParam);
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
    public void OnOKClick()
    {
        UI.UIManager.inst.ClosePopup(ID);

        // Quest ids are copied into an ArrayList because the request payload is a Hashtable
        // holding "quest_ids".
        var list = KingsRoadMgr.Instance.GetQuestList_ByState(DB.KingsRoadQuestData.EQuestState.QUEST_STATE_DONE);
        ArrayList arrayList = new ArrayList();
        var enumber = list.GetEnumerator();
        while (enumber.MoveNext())
        {
            arrayList.Add(enumber.Current);
        }

        Hashtable postData = Utils.Hash("quest_ids", arrayList);
        RequestManager.inst.SendRequest("kingsRoad:questBatchReceiveReward", postData);

        // The animation reads the manager's unrewarded items right after the request is sent, so
        // it shows the local totals rather than the server's reply.
        PlayItemAnim();
    }

    protected void PlayItemAnim()
    {
        var unRewardItemList = KingsRoadMgr.Instance.GetUnRewardItemList();

        var enumber = unRewardItemList.GetEnumerator();

        // One animation entry per item id with config; ids with no config are skipped.
        RewardsCollectionAnimator.Instance.Clear();
        while (enumber.MoveNext())
        {
            try
            {
                long item_id = enumber.Current.Key;
                int count = enumber.Current.Value;

                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(item_id);
                if (itemInfo != null)
                {
                    ItemRewardInfo.Data animData = new ItemRewardInfo.Data();
                    animData.count = count;
                    animData.icon = itemInfo.ImagePath;
                    RewardsCollectionAnimator.Instance.items.Add(animData);
                }
            }
            catch (FormatException e)
            {
                D.Error(e.Message + ": item_id = " + enumber.Current.Key + ", count = " + enumber.Current.Value);
            }
        }
        RewardsCollectionAnimator.Instance.CollectItems(true);
    }
}
