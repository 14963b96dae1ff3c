using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One player's troops in a battle report (a rally has one per member): the power lost, each
/// troop's counts, the dragon and the legends that fought.
/// </summary>
public class TroopDetail
{
    public string uid;
    public string name;
    public long power_lost;
    public List<SoldierInfo.Data> troops;
    public Hashtable dragon;
    public List<Hashtable> legends;
}
