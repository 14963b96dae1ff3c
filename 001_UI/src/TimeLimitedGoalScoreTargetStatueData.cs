/*
 * Builds the building statue target's entries from the statue row that MainInfo.Condition finds.
 * EmptyUIData gives a grouped placeholder named after the statue's type, and UIData gives a cached
 * filled entry drawn from the statue's item.
 */
using System.Collections.Generic;

/// <summary>
/// Display data for a building statue score target, keyed by the target's Condition in the
/// statue table.
/// </summary>
public class TimeLimitedGoalScoreTargetStatueData : TimeLimitedGoalScoreTargetData
{
    private TimeLimitedGoalUIData _UIData;

    public TimeLimitedGoalScoreTargetStatueData(long id)
    {
        DataId = id;
    }

    public override TimeLimitedGoalUIData EmptyUIData
    {
        get
        {
            // A new object is made on every read, kept apart from the cached field.
            TimeLimitedGoalUIData _UIData = new TimeLimitedGoalUIData();
            BuildingStatueInfo info = ConfigManager.inst.DB_BuildingStatue.GetData(MainInfo.Condition);
            string typeName = string.Empty;
            Dictionary<long, string> nameInfo = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetCurrentGroupTypeToName();
            // When the current group maps no name to the statue's type, typeName stays empty.
            if (nameInfo.ContainsKey(info.type))
            {
                typeName = nameInfo[info.type];
            }
            _UIData.Type = info.type;
            _UIData.Name = Utils.XLAT(typeName);
            _UIData.IsEmpty = true;
            _UIData.IsGroup = true;
            _UIData.Quality = 0;
            _UIData.Score = 0;
            _UIData.MaxCount = MainInfo.MaxNum;
            _UIData.DataId = DataId;
            return _UIData;
        }
    }

    public override TimeLimitedGoalUIData UIData
    {
        get
        {
            // The entry is cached after the first read, so later changes to MainInfo do not show.
            if (_UIData == null)
            {
                _UIData = new TimeLimitedGoalUIData();
                BuildingStatueInfo info = ConfigManager.inst.DB_BuildingStatue.GetData(MainInfo.Condition);
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(info.itemID);
                // Here Quality and the image come from the item, not from the statue row. Without
                // an item, they stay 0 and null, Priority stays 0 and Name stays null.
                if (item != null)
                {
                    _UIData.Priority = item.Priority;
                    _UIData.Name = item.LocName;
                    _UIData.Quality = item.Quality;
                    _UIData.ImagePath = item.ImagePath;
                }
                _UIData.Type = info.type;
                _UIData.IsGroup = true;
                _UIData.Score = MainInfo.Score;
                _UIData.MaxCount = MainInfo.MaxNum;
                _UIData.DataId = DataId;
            }
            return _UIData;
        }
    }
}
