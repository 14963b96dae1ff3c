using System.Collections;
using DB;

/// <summary>
/// The result of one demon invasion battle from the server's "battle" data: which monster (its
/// type, the fortress and stage of a normal one, the slot of a special one) and whether the
/// player won.
/// </summary>
public class MonsterBattleData
{
    public long monsterType;
    public long castleID;
    public long stage;
    public int slotID;
    public bool playerWin;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "monster_type", ref monsterType);
        DatabaseTools.UpdateData(data, "castle_id", ref castleID);
        DatabaseTools.UpdateData(data, "stage", ref stage);
        DatabaseTools.UpdateData(data, "slot_id", ref slotID);
        DatabaseTools.UpdateData(data, "player_win", ref playerWin);
    }
}
