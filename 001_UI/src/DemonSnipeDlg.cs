/*
 * Dialog that lists one event-monster group's quests with their claim state, a countdown to the
 * group's end, and the group's title and art. OnOpen takes the group key from its Parameter and
 * subscribes to the per-second tick and to the collect-reward message port. It then fills the
 * countdown, the sorted quest list and the header, in that order. OnClose undoes the subscriptions
 * and clears the generated rows. A claim click from a row stores that quest and sends the collect
 * request, and the handler on the same port plays a collect effect for the stored quest's rewards.
 */
using UnityEngine;
using System.Collections;
using UI;
using DB;
using System.Collections.Generic;
using System;

public class DemonSnipeDlg : Dialog
{
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelSubtitle;
    [SerializeField]
    private UILabel _labelDescription;
    [SerializeField]
    private UITexture _textureIcon;

    private TemplateAutoGenerator _autoGenerator;
    /// <summary>
    /// Config key of the group; it is left unchanged when OnOpen gets no Parameter of this type.
    /// </summary>
    private string _groupStr;
    /// <summary>
    /// The quest most recently sent for collection; OnClaimCallback reads it, so the effect shows
    /// the rewards of the last claim clicked.
    /// </summary>
    private EventMonsterQuestMainInfo _mainInfo;

    public class Parameter : DialogParameter
    {
        public string groupStr;
    }

    /// <summary>
    /// Looks up _groupStr again on every read and returns 0 when the group has no config entry.
    /// </summary>
    protected long CurGroupId
    {
        get
        {
            EventMonsterGroupInfo info = ConfigManager.inst.DB_EventMonsterGroup.GetData(_groupStr);
            if (info != null)
            {
                return info.internalId;
            }

            return 0;
        }
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter p = orgParam as Parameter;
        if (p != null)
        {
            _groupStr = p.groupStr;
        }

        AddEventHandler();
        // Called directly so the countdown label is filled before the first tick arrives.
        OnSecond(0);
        UpdateUI();
        UpdateMainUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        RemoveEventHandler();

        ClearData();
    }

    private void ClearData()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
            _autoGenerator.RemoveEvent("OnClaimClicked");
        }
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
        MessageHub.inst.GetPortByAction("Quest:collectEventMonsterReward").AddEvent(OnClaimCallback);
    }

    private void RemoveEventHandler()
    {
        // Must mirror AddEventHandler, or the shared tick and message port would keep calling into
        // this dialog after it closes.
        Oscillator.Instance.secondEvent -= OnSecond;
        MessageHub.inst.GetPortByAction("Quest:collectEventMonsterReward").RemoveEvent(OnClaimCallback);
    }

    private void OnClaimCallback(object data)
    {
        if (_mainInfo != null)
        {
            if (_mainInfo.Rewards != null)
            {
                // Each reward becomes an item id and count pair for the collect effect; for
                // example, item 1001 with value 5 becomes itemid 1001, count 5.
                List<Reward.RewardsValuePair> rewards = _mainInfo.Rewards.GetRewards();
                List<Item2RewardInfo.Data> items = new List<Item2RewardInfo.Data>();
                for (int i = 0; i < rewards.Count; ++i)
                {
                    Item2RewardInfo.Data item = new Item2RewardInfo.Data();
                    item.itemid = rewards[i].internalID;
                    item.count = rewards[i].value;
                    items.Add(item);
                }
                DicePayload.Instance.ShowCollectEffect(items);
            }
        }
    }

    private void OnSecond(int time)
    {
        long endTime = 0;
        DemonSnipeActivityData.ExtData ext = ActivityManager.Instance.demonSnipeActivityData.GetExtDataByGroupStr(_groupStr);
        if (ext != null)
        {
            // Time left is the end time minus the server timestamp; it stays 0 when the activity
            // has no record for this group.
            endTime = ext.EndTime - NetServerTime.inst.ServerTimestamp;
        }

        _labelSubtitle.text = Utils.XLAT("event_demon_snipe_time_remaining", "0", Utils.FormatTime(endTime, true, false, true));
    }

    private void UpdateUI()
    {
        List<EventMonsterQuestMainInfo> list = ConfigManager.inst.DB_EventMonsterQuestMain.GetInfoListByGroupId(CurGroupId);
        if (list != null)
        {
            // Status 1 means ready to collect and 0 means not complete, matching the row's button
            // states; any other status, such as 2 for claimed, sorts after both.
            long statusCanCollect = 1;
            long statusUncomplete = 0;
            list.Sort(delegate (EventMonsterQuestMainInfo x, EventMonsterQuestMainInfo y)
            {
                long xStatus = DemonSnipeManager.Instance.GetStatusByQuestId(x.internalId);
                long yStatus = DemonSnipeManager.Instance.GetStatusByQuestId(y.internalId);
                if (xStatus != yStatus)
                {
                    if (xStatus == statusCanCollect || yStatus == statusCanCollect)
                    {
                        // bool.CompareTo ranks true above false, so the side with the wanted
                        // status sorts first. For x collectable and y not, (false).CompareTo(true)
                        // is -1. Statuses 2, 0, 1 with values 10, 20, 30 sort as 1 (30), 0 (20), 2
                        // (10).
                        return (yStatus == statusCanCollect).CompareTo(xStatus == statusCanCollect);
                    }
                    else if (xStatus == statusUncomplete || yStatus == statusUncomplete)
                    {
                        return (yStatus == statusUncomplete).CompareTo(xStatus == statusUncomplete);
                    }
                }

                // Equal statuses, and two different statuses that are neither 0 nor 1, fall back
                // to ascending target value.
                return x.value.CompareTo(y.value);
            });
        }


        // A new generator is built on each open; ClearData at close clears it and removes its
        // claim event.
        _autoGenerator = new TemplateAutoGenerator(_scrollView, _grid, _itemPrefab, null);
        _autoGenerator.Set(list);
        _autoGenerator.AddEvent("OnClaimClicked", OnClaimClicked);
    }

    private void OnClaimClicked(int index, object data)
    {
        _mainInfo = data as EventMonsterQuestMainInfo;
        if (_mainInfo != null)
        {
            Hashtable get = new Hashtable();
            get.Add("uid", PlayerData.inst.uid);
            get.Add("quest_id", _mainInfo.internalId);
            // A message arriving on this port is handled by OnClaimCallback, which was subscribed
            // in AddEventHandler.
            MessageHub.inst.GetPortByAction("Quest:collectEventMonsterReward").SendRequest(get, null);
        }
    }

    private void UpdateMainUI()
    {
        // Title, description and image come from the group record; if the record is missing, the
        // header keeps its prefab content.
        EventMonsterGroupInfo groupInfo = ConfigManager.inst.DB_EventMonsterGroup.GetData(CurGroupId);
        if (groupInfo != null)
        {
            _labelTitle.text = groupInfo.Title;
            _labelDescription.text = groupInfo.Description;
            BuilderFactory.Instance.HandyBuild(_textureIcon, groupInfo.ImagePath, null);
        }
    }
}
