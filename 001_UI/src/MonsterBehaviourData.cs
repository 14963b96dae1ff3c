using UnityEngine;

/// <summary>
/// One demon of the invasion on its way: which fortress it attacks, how many, its wave, its
/// timings, and the map objects its controller moves it between.
/// </summary>
public class MonsterBehaviourData
{
    public long fortressID;
    public long monsterID;
    public long monsterCount;
    public long stage;
    public long startInvasionTime;
    public long arriveAtFortressTime;
    public long beginMove2PortalTime;
    public long arriveAtPortalTime;
    public AlliancePVEJobEvent jobEvent;
    public bool playVFX;
    public GameObject monster;
    public Transform startPosition;
    public Transform fortressPosition;
    public Transform portal;
}
