using System.Collections;

/// <summary>
/// What the attack show stages: the attacker's dragon and troops (troop id -> count) and the target city
/// (name, level, sprite, alliance code; -1 = no alliance).
/// </summary>
public class AttackShowPara
{
    public DB.DragonInfo dragon;
    public int targetAllianceCode;
    public int targetLevel;
    public string targetName;
    public string targetSprite;
    public Hashtable troops;
}
