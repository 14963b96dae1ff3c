using System.Collections.Generic;
using DB;

/// <summary>
/// One card of a handbook list: the handbook entry (by internal id, in the handbook of an
/// AvalonType or of a HandbookManager), the slot it is worn in (Pos, 0 when not worn) and how
/// many the player has; for gems, the gem and the entries it overlaps.
/// </summary>
public class AvalonArtifactComponentData
{
    public long InternalID;
    public long Pos;
    public long Count;
    public GemData gemData;
    public List<long> overlapID = new List<long>();

    private readonly AvalonType _avalonType;
    private readonly HandbookManager _manager;

    public AvalonArtifactComponentData(AvalonType avalonType, long internalID, long pos = 0, long count = 0)
    {
        _avalonType = avalonType;
        InternalID = internalID;
        Pos = pos;
        Count = count;
    }

    public AvalonArtifactComponentData(HandbookManager manager, long internalID, long pos, long count)
    {
        _manager = manager;
        InternalID = internalID;
        Pos = pos;
        Count = count;
    }

    public IHandbookInfo ArtifactInfo
    {
        get { return _manager != null ? _manager.GetInfo(InternalID) : AvalonArtifactManager.GetInstance(_avalonType).GetInfo(InternalID); }
    }

    public ItemStaticInfo ItemInfo
    {
        get
        {
            IHandbookInfo info = ArtifactInfo;
            return info == null ? null : info.ItemInfo;
        }
    }

    public BuildingStatueInfo StatueInfo
    {
        get { return ArtifactInfo as BuildingStatueInfo; }
    }

    /// <summary>Whether the player has learned the entry's item.</summary>
    public bool IsLearned
    {
        get
        {
            IHandbookInfo info = ArtifactInfo;
            if (info == null)
                return false;
            return _manager != null ? _manager.CheckLearned(info.ItemID) : AvalonArtifactManager.GetInstance(_avalonType).CheckLearned(info.ItemID);
        }
    }
}
