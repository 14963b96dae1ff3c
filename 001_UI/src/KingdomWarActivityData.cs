using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The server's data of the kingdom war (the throne invasion): its window, the fighting stage's
/// end, the next war's start and the kingdoms that take part.
/// </summary>
public class KingdomWarActivityData : ActivityBaseData
{
    public class KingdomInfo
    {
        public long worldId;
    }

    private long _fightEndTime;
    private long _nextWarTime;
    private List<KingdomInfo> _datas = new List<KingdomInfo>();

    public List<KingdomInfo> Datas { get { return _datas; } }

    public long NextWarTime { get { return _nextWarTime; } }

    /// <summary>Between the war's start and its end.</summary>
    public bool IsInWar
    {
        get { return !IsEmpty() && IsStart(); }
    }

    /// <summary>The war's first stage, before fight_end_time, when other kingdoms can be invaded.</summary>
    public bool IsFightingState
    {
        get { return IsInWar && NetServerTime.inst.ServerTimestamp < _fightEndTime; }
    }

    public long FightOverLeftTime
    {
        get { return _fightEndTime - NetServerTime.inst.ServerTimestamp; }
    }

    public override void Decode(Hashtable source)
    {
        base.Decode(source);
        if (source == null)
            return;
        DatabaseTools.UpdateData(source, "fight_end_time", ref _fightEndTime);
        DatabaseTools.UpdateData(source, "next_war_time", ref _nextWarTime);
        ArrayList kingdoms = source["kingdoms"] as ArrayList;
        if (kingdoms != null)
        {
            _datas.Clear();
            foreach (object item in kingdoms)
            {
                KingdomInfo info = new KingdomInfo();
                info.worldId = Utils.TryParseLong(item as Hashtable, "world_id");
                _datas.Add(info);
            }
        }
    }

    public override void Clear()
    {
        base.Clear();
        _fightEndTime = 0;
        _nextWarTime = 0;
        _datas.Clear();
    }
}
