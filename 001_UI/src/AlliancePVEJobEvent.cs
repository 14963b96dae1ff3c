/// <summary>
/// What an alliance PvE (demon invasion) job stands for, as the map's controllers read it.
/// </summary>
public enum AlliancePVEJobEvent
{
    JOB_INVASION_MONSTER_SPAWN,
    JOB_INVASION_MONSTER_PASS_FORTRESS,
    JOB_USER_FORTRESS,
    JOB_ATTACK_SPECIAL_MOSNTER,
    JOB_ATTACK_SPECIAL_MONSTER_BACK,
}
