using System.Collections;
using DB;

/// <summary>
/// Whether the player is a chat moderator, from the login data ("is_moderator").
/// </summary>
public class ModeratorInfo
{
    public bool IsModerator;

    public void InitFromHashtable(Hashtable data)
    {
        if (data != null)
        {
            DatabaseTools.UpdateData(data, "is_moderator", ref IsModerator);
        }
    }
}
