/*
 * Holds the client-side state of a time-limited goal activity, refreshed from server hashtables
 * through Decode, which calls the ActivityBaseData version first. Each field changes only when its
 * key is present and non-null, so partial updates keep earlier values. Score and claimed-id
 * changes reach listeners through OnScoreChanged and OnRewardsChanged, and a new config id resets
 * the score table in ConfigManager. Per-entry scores live in a nested detail object that sums them
 * on demand.
 */
using System.Collections;
using System.Collections.Generic;

public class TimeLimitedGoalData : ActivityBaseData {

    private long _id;
    private long _configId;
    private long _preConfigId;
    private long _score;
    private long _status;

    public System.Action<long> OnScoreChanged;
    public System.Action OnRewardsChanged;

    private TimeLimitedGoalScoreDetail _detai;
    private List<long> _claimed = new List<long>();

    public long ConfigId => _configId;

    public long PreConfigId => _preConfigId;

    public TimeLimitedGoalScoreDetail Detail => _detai;

    public long Score => _score;

    /// <summary>
    /// True when id was among the positive ids kept from the last claimed list that was applied.
    /// </summary>
    public bool HasClaim(long id)
    {
        return _claimed.Contains(id);
    }

    /// <summary>
    /// Parses the list as Decode does, dropping entries that parse to zero or below, then compares
    /// by count and position, e.g. server [3, "x", 5] against cached [3, 5] gives false, while [5,
    /// 3] gives true because order matters.
    /// </summary>
    private bool ClaimedDiffers(ArrayList array)
    {
        var ids = new List<long>();
        for (int i = 0; i < array.Count; ++i)
        {
            long v = 0;
            long.TryParse(array[i].ToString(), out v);
            if (v > 0)
                ids.Add(v);
        }
        if (ids.Count != _claimed.Count)
            return true;
        for (int i = 0; i < ids.Count; ++i)
        {
            if (ids[i] != _claimed[i])
                return true;
        }
        return false;
    }

    public override void Decode(Hashtable source)
    {
        base.Decode(source);
        // Created on first decode so Detail is non-null afterwards; later decodes reuse the same
        // object.
        if(null == _detai)
        {
            _detai = new TimeLimitedGoalScoreDetail();
        }
        string value = string.Empty;
        if(source.ContainsKey("id") && null != source["id"])
        {
            value = source["id"].ToString();
            // long.TryParse writes 0 when the text is not a number, so a bad value clears the
            // field instead of keeping the old one.
            long.TryParse(value, out _id);
        }

        if (source.ContainsKey("config_id") && null != source["config_id"])
        {
            value = source["config_id"].ToString();
            long cId = 0;
            long.TryParse(value, out cId);
            // Reset runs only on a real change, including the first non-zero id after
            // construction.
            if(cId != _configId)
            {
                _configId = cId;
                //新的配置出来了，需要重置表
                ConfigManager.inst.DB_TimeLimitGoalScoreMain.Reset();
            }
        }

        if (source.ContainsKey("pre_config_id") && null != source["pre_config_id"])
        {
            value = source["pre_config_id"].ToString();
            long.TryParse(value, out _preConfigId);
        }

        if (source.ContainsKey("score") && null != source["score"])
        {
            value = source["score"].ToString();
            // The old score is kept so the callback fires only on an actual change.
            long s = _score;
            long.TryParse(value, out _score);
            if (s != _score && null != OnScoreChanged)
                OnScoreChanged(_score);
        }

        if (source.ContainsKey("details") && null != source["details"])
        {
            // The nested Decode clears its map first, so each details payload replaces the
            // previous one.
            _detai.Decode(source["details"]);
        }

        if (source.ContainsKey("status") && null != source["status"])
        {
            value = source["status"].ToString();
            long.TryParse(value, out _status);
        }

        if (source.ContainsKey("claimed") && null != source["claimed"])
        {
            var array = source["claimed"] as ArrayList;
            // Rebuilt only when the server's valid ids differ from the cached ids.
            if(null != array && ClaimedDiffers(array))
            {
                _claimed.Clear();
                for (int i = 0; i < array.Count; ++i)
                {
                    value = array[i].ToString();
                    long v = 0;
                    long.TryParse(value, out v);
                    if(v > 0)
                    {
                        _claimed.Add(v);
                        // Raised once for each id appended, not once per rebuild.
                        if (null != OnRewardsChanged)
                            OnRewardsChanged();
                    }
                }
            }
        }
    }

    public override ActivityType Type
    {
        get
        {
            // Fixed tag identifying this data as the time-limited goal activity.
            return ActivityType.TimeLimitGoal;
        }
    }

    /// <summary>
    ///     用来保存分数的细节
    /// </summary>
    public class TimeLimitedGoalScoreDetail
    {
        Dictionary<long, long> _detail = new Dictionary<long, long>();

        public Dictionary<long, long> Data => _detail;

        /// <summary>
        /// Recomputed on every read as the sum of all entries; 0 when empty.
        /// </summary>
        public long Score
        {
            get
            {
                long score = 0;
                foreach (var v in _detail.Values)
                {
                    score += v;
                }
                return score;
            }
        }

        public void Decode(object org)
        {
            _detail.Clear();
            // Anything that is not a Hashtable leaves the map empty.
            var collection = org as Hashtable;
            if (null != collection)
            {
                var enumerator = collection.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (null != enumerator.Current)
                    {
                        string v = enumerator.Current.ToString();
                        long idx = 0;
                        long.TryParse(v, out idx);
                        v = collection[enumerator.Current].ToString();
                        long score = 0;
                        long.TryParse(v, out score);
                        // Keys parsing to 0, unparsable ones included, are skipped; if two keys
                        // parse to one id, such as "7" and "07", the first enumerated wins.
                        if (idx != 0 && !_detail.ContainsKey(idx))
                        {
                            _detail.Add(idx, score);
                        }
                    }
                }
            }
        }
    }
}
