/*
 * Supplies display entries for a score target whose condition names an Avalon artifact. It
 * resolves the artifact config, and that artifact's item config, from MainInfo.Condition. UIData
 * builds the real entry once and caches it in _UIData. EmptyUIData builds a new slot placeholder
 * on each read, showing the slot type name and icon with zero score and quality.
 */
using System;
using I2.Loc;
using UnityEngine;

public class TimeLimitedGoalScoreTargetAvalonData : TimeLimitedGoalScoreTargetData
{
    /// <summary>
    /// Filled on the first UIData read and null until then.
    /// </summary>
    private TimeLimitedGoalUIData _UIData;
    public TimeLimitedGoalScoreTargetAvalonData()
    {

    }

    public TimeLimitedGoalScoreTargetAvalonData(long id)
    {
        DataId = id;
    }

    /// <summary>
    /// Builds a fresh placeholder on every read and leaves the cached entry used by UIData
    /// untouched.
    /// </summary>
    public override TimeLimitedGoalUIData EmptyUIData
    {
        get
        {
            TimeLimitedGoalUIData _UIData = new TimeLimitedGoalUIData();
            string condition = MainInfo.Condition;
            AvalonArtifactInfo info = ConfigManager.inst.DB_AvalonArtifact.GetInfo(condition);

            // The name comes from the artifact manager's slot name for the artifact type, so the
            // placeholder shows the slot and not the artifact itself.
            string typeName = AvalonArtifactManager.GetInstance(AvalonType.Artifacts).GetSlotName(info.type);

            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(info.itemID);
            if (item != null)
                _UIData.Priority = item.Priority;

            _UIData.Type = info.type;

            _UIData.Name = typeName;
            // For example, artifact type 2 gives "icon_artifacts_type_2".
            _UIData.SpriteName2 = "icon_artifacts_type_" + info.type;
            _UIData.Quality = 0;
            _UIData.Score = 0;
            _UIData.IsEmpty = true;
            _UIData.IsGroup = true;
            _UIData.MaxCount = MainInfo.MaxNum;
            _UIData.DataId = DataId;
            _UIData.MaxCount = MainInfo.MaxNum;
            return _UIData;
        }
    }

    public override TimeLimitedGoalUIData UIData
    {
        get
        {
            // Built once per instance. Later reads return the same object without consulting
            // config again.
            if (_UIData == null)
            {
                _UIData = new TimeLimitedGoalUIData();
                string condition = MainInfo.Condition;
                AvalonArtifactInfo info = ConfigManager.inst.DB_AvalonArtifact.GetInfo(condition);
                // If no item config matches, Priority, Name and ImagePath keep their defaults,
                // while Quality, Type, Score and MaxCount still come from the artifact config and
                // MainInfo.
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(info.itemID);
                if (item != null)
                    _UIData.Priority = item.Priority;
                if (item != null)
                    _UIData.Name = item.LocName;
                _UIData.Quality = info.quality;
                _UIData.Type = info.type;
                _UIData.IsGroup = true;
                _UIData.Score = MainInfo.Score;
                _UIData.DataId = DataId;
                if (item != null)
                    _UIData.ImagePath = item.ImagePath;
                _UIData.MaxCount = MainInfo.MaxNum;
            }
            return _UIData;
        }
    }
}
