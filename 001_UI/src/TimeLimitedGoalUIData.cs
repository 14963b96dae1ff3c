using System.Collections.Generic;

/// <summary>
/// One entry of the time-limited goal screens: a score target (bought or an empty slot of its
/// type), or a group entry that merges the entries of one type.
/// </summary>
public class TimeLimitedGoalUIData
{
    public long DataId;
    public long Type;
    public string Name;
    public int Quality;
    public int Priority;
    public long Score;
    public long Count = 1;
    public long MaxCount;
    public string ImagePath;
    public string SpriteName;
    public string SpriteName2;
    public string ExtraData;
    public int Enhand;
    public bool IsEmpty;
    public bool IsGroup;
    public bool IsMaxScore;

    private List<TimeLimitedGoalUIData> _children = new List<TimeLimitedGoalUIData>();

    /// <summary>
    /// The bought entries merged into this group entry (empty slots not counted).
    /// </summary>
    public long ChildrenCount
    {
        get
        {
            return _children.FindAll(x => !x.IsEmpty).Count;
        }
    }

    public TimeLimitedGoalUIData Clone()
    {
        TimeLimitedGoalUIData data = (TimeLimitedGoalUIData)MemberwiseClone();
        data._children = new List<TimeLimitedGoalUIData>(_children);
        return data;
    }

    /// <summary>
    /// Merges the entries of this group's type: the group's score and count become the sum of
    /// the bought ones; total gets the same sums for the statistics line.
    /// </summary>
    public void AppendChildren(List<TimeLimitedGoalUIData> children, TimeLimitedGoalUIData total)
    {
        _children.AddRange(children);
        long score = 0;
        long count = 0;
        for (int i = 0; i < _children.Count; i++)
        {
            if (!_children[i].IsEmpty)
            {
                score += _children[i].Score;
                count += _children[i].Count;
            }
        }
        Score = score;
        Count = count;
        IsEmpty = count == 0;
        if (total != null)
        {
            total.Score = score;
            total.Count = count;
        }
    }

    public void CreateFakeData()
    {
        DataId = TimeLimitedGoalPayload.Instance.GetFakeId();
        Name = "ItemName";
        Quality = (int)(DataId % 5) + 1;
        Score = 100;
        Count = 1;
        MaxCount = 1;
    }
}
