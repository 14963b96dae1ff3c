/*
 * Popup listing one player's demon invasion history, one row per monster type, for a single
 * difficulty group that the previous and next buttons step through in config order. Opening picks
 * the group, hooks the cell refresh, subscribes to the server's "invasion:getHistories" messages
 * and sends the first request; closing unsubscribes. Each request refreshes the title and
 * difficulty labels, and each response rebuilds _allRecord and then the rows and button states.
 * _allRecord maps a monster type id to a map from wave number to damage, where damage of 100 or
 * more counts as that wave cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DemonInvasionPlayerHistoryPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public long UserId;
        public long GroupId;
    }

    [SerializeField]
    private UILabel _labelTitle;

    [SerializeField]
    private UICustomContainer _customContainer;

    [SerializeField]
    private UIScrollView _scrollView;

    [SerializeField]
    private UIButton _buttonPrevious;

    [SerializeField]
    private UIButton _buttonNext;

    [SerializeField]
    private UILabel _labelCurrentGroup;

    private Parameter _parameter;

    /// <summary>
    /// 当前查看难度等级
    /// </summary>
    private DemonInvadeGroupInfo CurrentGroupInfo;

    private Dictionary<long, Dictionary<long, long>> _allRecord = new Dictionary<long, Dictionary<long, long>>();

    private List<DemonInvadeGroupInfo> AllGroupInfo
    {
        get
        {
            return ConfigManager.inst.DB_demonInvadeGroup.GetAll();
        }
    }

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        _parameter = orgParam as Parameter;
        CurrentGroupInfo = ConfigManager.inst.DB_demonInvadeGroup.Get(_parameter.GroupId);
        // Falls back to the first configured group when the given id isn't found, which needs at
        // least one group in config.
        if (CurrentGroupInfo == null)
        {
            CurrentGroupInfo = AllGroupInfo[0];
        }

        _customContainer.OnRefreshCell = RefreshPlayerHistoryCell;

        MessageHub.inst.GetPortByAction("invasion:getHistories").AddEvent(OnResponse);
        SendRequest(_parameter.UserId, _parameter.GroupId);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        MessageHub.inst.GetPortByAction("invasion:getHistories").RemoveEvent(OnResponse);
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnButtonPreviousClicked()
    {
        // Stepping stops at either end of the list; each step sends a fresh request for the new
        // group, and rows are redrawn only when the answer arrives.
        var index = AllGroupInfo.IndexOf(CurrentGroupInfo);
        if(index > 0)
        {
            index--;
            CurrentGroupInfo = AllGroupInfo[index];
            SendRequest(_parameter.UserId, CurrentGroupInfo.internalId);
        }
    }

    public void OnButtonNextClicked()
    {
        var index = AllGroupInfo.IndexOf(CurrentGroupInfo);
        if (index < AllGroupInfo.Count - 1)
        {
            index++;
            CurrentGroupInfo = AllGroupInfo[index];
            SendRequest(_parameter.UserId, CurrentGroupInfo.internalId);
        }
    }

    private void UpdateButtonStatus()
    {
        // Next is off on the last group and previous on the first, matching the bounds checked in
        // the click handlers.
        _buttonNext.isEnabled = AllGroupInfo.IndexOf(CurrentGroupInfo) < AllGroupInfo.Count - 1;
        _buttonPrevious.isEnabled = AllGroupInfo.IndexOf(CurrentGroupInfo) > 0;
    }

    private void SendRequest(long uid, long monsterGroupId)
    {
        // Labels update before the request goes out, so the difficulty name changes at once; the
        // title keeps its old text when the user isn't in the local user table.
        ResetUI();

        var param = new Hashtable()
        {
            { "group_id", monsterGroupId },
            {"partner_id", uid }
        };

        RequestManager.inst.SendRequest("invasion:getHistories", param);
    }

    private void ResetUI()
    {
        DB.UserData userData = DB.DBManager.inst.DB_User.Get(_parameter.UserId);
        if(userData != null)
        {
            _labelTitle.text = I2.Loc.ScriptLocalization.GetWithPara("event_demon_battle_history_title", new Dictionary<string, string>()
            {
                { "0", userData.userName }
            });
        }

        _labelCurrentGroup.text = string.Format("{0}{1}", I2.Loc.ScriptLocalization.Get("event_demon_battle_history_difficulty"), CurrentGroupInfo.LocName);
    }

    private void OnResponse(object data)
    {
        // Cleared first so records of the previous group never carry over; a missing or malformed
        // damage_records leaves the map empty and every row shows no record.
        _allRecord.Clear();
        var hashData = data as Hashtable;
        if (hashData != null && hashData.ContainsKey("damage_records"))
        {
            var recordData = hashData["damage_records"] as Hashtable;
            if (recordData != null)
            {
                var tempHashEnumerator = recordData.GetEnumerator();
                while(tempHashEnumerator.MoveNext())
                {
                    long key = 0;
                    // Outer keys that don't parse as numbers are skipped; a parsed key that
                    // repeats shares the same inner map.
                    if (long.TryParse(tempHashEnumerator.Key.ToString(), out key))
                    {
                        if (!_allRecord.ContainsKey(key))
                        {
                            _allRecord.Add(key, new Dictionary<long, long>());
                        }

                        var temp = _allRecord[key];
                        var currentHash = tempHashEnumerator.Value as Hashtable;
                        if (currentHash != null)
                        {
                            var enumerator = currentHash.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                long monsterGroupId = 0;
                                long damage = 0;
                                if (long.TryParse(enumerator.Key.ToString(), out monsterGroupId)
                                    && long.TryParse(enumerator.Value.ToString(), out damage))
                                {
                                    // Inner entries need both key and value to parse; for a
                                    // repeated key the first value read is kept.
                                    if (!temp.ContainsKey(monsterGroupId))
                                    {
                                        temp.Add(monsterGroupId, damage);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        UpdateUI();
    }

    private class HistoryData
    {
        public DemonInvadeMonsterTypeInfo MonsterTypeInfo;
        public DemonInvadeMonsterGroupInfo MonsterGroupInfo;
        public long MaxWave;
        public long Wave;
        public long Damage;
    }

    private void RefreshPlayerHistoryCell(int cellIndex, GameObject cell, System.Object userData)
    {
        var item = cell.GetComponent<DemonInvasionPlayerHistoryItem>();
        var historyData = userData as HistoryData;
        // Cells without the row component or without monster info keep what they showed;
        // CurrentGroupInfo supplies the wave count for the success test.
        if (item != null && historyData.MonsterTypeInfo != null)
        {
            item.SetData(historyData.MonsterTypeInfo, CurrentGroupInfo, historyData.MaxWave, historyData.Wave, historyData.Damage);
        }
    }

    /// <summary>
    /// maxWave is the highest wave with damage of 100 or more, and wave/damage is the lowest wave
    /// above it still under 100, or the lowest such wave anywhere when none was cleared. For
    /// example {1:100, 2:100, 3:40, 4:10} gives maxWave 2, wave 3, damage 40; a type with no
    /// records gives all zeros.
    /// </summary>
    private void GetMonsterRecord(long monsterTypeId, out long maxWave, out long wave, out long damage)
    {
        maxWave = 0;
        wave = 0;
        damage = 0;

        if (_allRecord.ContainsKey(monsterTypeId))
        {
            var record = _allRecord[monsterTypeId];
            foreach(var kvp in record)
            {
                if(kvp.Value >= 100)
                {
                    if(kvp.Key > maxWave)
                    {
                        maxWave = kvp.Key;
                    }
                }
               
            }

            foreach(var kvp in record)
            {
                if(kvp.Value < 100)
                {
                    if(kvp.Key > maxWave || maxWave == 0)
                    {
                        if(kvp.Key < wave || wave == 0)
                        {
                            wave = kvp.Key;
                            damage = kvp.Value;
                        }
                    }
                }
            }

        }
    }

    private void UpdateUI()
    {
        _customContainer.ClearAll();

        // Rows stack downward by the template's height, e.g. with a height of 120 they sit at y 0,
        // -120, -240.
        Bounds cellBounds = _customContainer.GetTemplateBounds(0);
        Vector3 position = Vector3.zero;

        List<DemonInvadeMonsterTypeInfo> monsterTypeIdList = ConfigManager.inst.DB_demonInvadeMonsterType.GetInfoList();
        // Walks the config list backwards and leaves out the golden type, so rows appear in
        // reverse config order.
        for (int i = monsterTypeIdList.Count - 1; i >= 0; i--)
        {
            DemonInvadeMonsterTypeInfo info = monsterTypeIdList[i];
            if (info.type == "golden")
                continue;
            HistoryData historyData = new HistoryData();
            historyData.MonsterTypeInfo = info;
            GetMonsterRecord(info.internalId, out historyData.MaxWave, out historyData.Wave, out historyData.Damage);
            _customContainer.AddCell(0, position, historyData);
            position.y -= cellBounds.size.y;
        }

        _customContainer.UpdateImmediately();
        _scrollView.ResetPosition();

        // Button states are refreshed only here, after a response, not when a step is clicked.
        UpdateButtonStatus();
    }
}
