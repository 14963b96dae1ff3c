/*
 * Base score target: looks up its score config row by DataId and exposes it as a display entry. It
 * also provides a factory that chooses a subclass from the group's type string. MainInfo loads the
 * row lazily, and subclasses read its Condition, Score and MaxNum to build richer entries.
 * EmptyUIData gives null here unless a subclass overrides it.
 */
using I2.Loc;
using UnityEngine;

public class TimeLimitedGoalScoreTargetData
{
    /// <summary>
    /// Cached config row. While the lookup returns null, it stays null and the lookup repeats on
    /// every read.
    /// </summary>
    TimeLimitGoalScoreInfo mainInfo;
    /// <summary>
    /// One entry per instance, created up front and reused on every UIData read.
    /// </summary>
    TimeLimitedGoalUIData _uiData = new TimeLimitedGoalUIData();

    public TimeLimitedGoalScoreTargetData()
    {

    }

    public TimeLimitedGoalScoreTargetData(long id)
    {
        DataId = id;
    }

    protected TimeLimitGoalScoreInfo MainInfo
    {
        get
        {
            if (mainInfo == null)
            {
                mainInfo = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetData(DataId);
            }
            return mainInfo;
        }
    }

    public virtual TimeLimitedGoalUIData UIData
    {
        get
        {
            // Unlike in the subclasses, Score and DataId are rewritten on every read, so all
            // callers share one object that reflects the latest config row.
            _uiData.Score = MainInfo.Score;
            _uiData.DataId = DataId;
            return _uiData;
        }
    }

    public virtual TimeLimitedGoalUIData EmptyUIData
    {
        get
        {
            return null;
        }
    }

    public long DataId
    {
        get;
        set;
    }

    public static TimeLimitedGoalScoreTargetData Create(string type, long id)
    {
        TimeLimitedGoalScoreTargetData result = null;
        // Type strings not listed here fall to the default branch, including the empty type the
        // group passes when its config is missing. The default base target carries only score and
        // id.
        switch (type)
        {
            case "equipment":
                result = new TimeLimitedGoalScoreTargetEquipData(id);
                break;
            case "gemstone":
                result = new TimeLimitedGoalScoreTargetGemData(id);
                break;
            case "parliament_hero":
                result = new TimeLimitedGoalScoreTargetHeroData(id);
                break;
            case "dragon_emblem":
                result = new TimeLimitedGoalScoreTargetEmblemData(id);
                break;
            case "building_statue":
                result = new TimeLimitedGoalScoreTargetStatueData(id);
                break;
            case "avalon_artifact":
                result = new TimeLimitedGoalScoreTargetAvalonData(id);
                break;
            default:
                result = new TimeLimitedGoalScoreTargetData(id);
                break;
        }
        return result;
    }
}
