/*
 * Builds the parliament hero target's entries from the hero row that MainInfo.Condition finds. The
 * hero's parliament position serves as the entry type, and group names are looked up by it.
 */
using System.Collections.Generic;

/// <summary>
/// Display data for a parliament hero score target, keyed by the target's Condition in the hero
/// table; its type is the hero's parliament position.
/// </summary>
public class TimeLimitedGoalScoreTargetHeroData : TimeLimitedGoalScoreTargetData
{
    private TimeLimitedGoalUIData _UIData;

    public TimeLimitedGoalScoreTargetHeroData(long id)
    {
        DataId = id;
    }

    public override TimeLimitedGoalUIData EmptyUIData
    {
        get
        {
            // A fresh entry is made on every read. Unlike the gem and statue placeholders, it sets
            // no IsGroup, which stays false.
            TimeLimitedGoalUIData _UIData = new TimeLimitedGoalUIData();
            ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(MainInfo.Condition);
            string typeName = string.Empty;
            Dictionary<long, string> nameInfo = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetCurrentGroupTypeToName();
            // A position with no name in the current group leaves typeName empty.
            if (nameInfo.ContainsKey(info.parliamentPosition))
            {
                typeName = nameInfo[info.parliamentPosition];
            }
            _UIData.Type = info.parliamentPosition;
            _UIData.Name = Utils.XLAT(typeName);
            _UIData.IsEmpty = true;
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
            // The entry is filled once from the hero row and then cached. Name, quality, priority
            // and image come straight from that row, with no item lookup.
            if (_UIData == null)
            {
                _UIData = new TimeLimitedGoalUIData();
                ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(MainInfo.Condition);
                _UIData.Name = info.Name;
                _UIData.Type = info.parliamentPosition;
                _UIData.Quality = info.quality;
                _UIData.Priority = info.priority;
                _UIData.ImagePath = info.DisplayImagePath;
                // Score and MaxCount are the target's own values, as they stood at that first
                // read.
                _UIData.Score = MainInfo.Score;
                _UIData.MaxCount = MainInfo.MaxNum;
                _UIData.DataId = DataId;
            }
            return _UIData;
        }
    }
}
