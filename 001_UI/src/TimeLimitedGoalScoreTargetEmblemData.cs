/*
 * Supplies display entries for a score target whose condition names a dragon emblem, read from the
 * emblem config through MainInfo.Condition. UIData builds the emblem's entry once and keeps it in
 * _UIData. EmptyUIData makes a new placeholder on each read, named after the emblem type through
 * the current group's type-to-name table. The placeholder shows the matching slot sprite.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class TimeLimitedGoalScoreTargetEmblemData : TimeLimitedGoalScoreTargetData
{
    private TimeLimitedGoalUIData _UIData;
    public TimeLimitedGoalScoreTargetEmblemData()
    {

    }

    public TimeLimitedGoalScoreTargetEmblemData(long id)
    {
        DataId = id;
    }

    /// <summary>
    /// Creates a new placeholder on each read and leaves the cached entry untouched, so a later
    /// UIData read still returns the emblem's own data.
    /// </summary>
    public override TimeLimitedGoalUIData EmptyUIData
    {
        get
        {
            TimeLimitedGoalUIData _UIData = new TimeLimitedGoalUIData();
            string condition = MainInfo.Condition;
            DragonEmblemInfo info = ConfigManager.inst.DB_DragonEmblem.GetInfo(condition);
            string emblemName = string.Empty;
            Dictionary<long, string> nameInfo = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetCurrentGroupTypeToName();
            // A type missing from the table leaves the name empty before translation.
            if (nameInfo.ContainsKey(info.emblemType))
            {
                emblemName = nameInfo[info.emblemType];
            }

            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(info.itemID);
            if (item != null)
                _UIData.Priority = item.Priority;

            _UIData.Type = info.emblemType;
            _UIData.Name = Utils.XLAT(emblemName);
            _UIData.IsEmpty = true;
            // For example, emblem type 4 gives "emblem_slot_4".
            _UIData.SpriteName = "emblem_slot_" + info.emblemType;
            _UIData.Quality = 0;
            _UIData.MaxCount =  MainInfo.MaxNum;
            _UIData.Score = 0;
            _UIData.IsGroup = true;
            _UIData.DataId = DataId;
            // The placeholder zeroes Score, Quality and Count, whereas UIData takes Score from
            // MainInfo.
            _UIData.Count = 0;
            return _UIData;
        }
    }

    public override TimeLimitedGoalUIData UIData
    {
        get
        {
            // Built once per instance. Only Priority depends on the item lookup; Name and
            // ImagePath come from the emblem config itself.
            if (_UIData == null)
            {
                _UIData = new TimeLimitedGoalUIData();
                string condition = MainInfo.Condition;
                DragonEmblemInfo info = ConfigManager.inst.DB_DragonEmblem.GetInfo(condition);
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(info.itemID);
                if (item != null)
                    _UIData.Priority = item.Priority;
                _UIData.Name = info.LocName;
                _UIData.Quality = info.quality;
                _UIData.Score = MainInfo.Score;
                _UIData.Type = info.emblemType;
                _UIData.MaxCount = MainInfo.MaxNum;
                _UIData.DataId = DataId;
                _UIData.IsGroup = true;
                _UIData.ImagePath = info.ImagePath;
            }
            return _UIData;
        }
    }
}
