using System.Collections;
using DB;

/// <summary>
/// The dragon soul task's state from the server (activity key "dungeon_chapter"): the current step and whether it
/// has started.
/// </summary>
public class DungeonChapterPayload
{
    private static DungeonChapterPayload _instance;

    public static DungeonChapterPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DungeonChapterPayload();
            }
            return _instance;
        }
    }

    public long CurrentStep;
    public bool IsCurrentStepStart;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "step", ref CurrentStep);
        DatabaseTools.UpdateData(data, "is_start", ref IsCurrentStepStart);
    }
}
