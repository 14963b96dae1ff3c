/*
 * Remembers a monster's type and boss type, and opens the demon invasion monster details popup
 * with them when clicked.
 */
using UI;
using UnityEngine;

public class MonsterView : MonoBehaviour
{
    private string monsterType;
    private int monsterBossType;
    public void OnClick()
    {
        UIManager.inst.OpenPopup("Activity/DemonInvasionMonsterDetailsPopup", new DemonInvasionMonsterDetailsPopup.Parameter() { type=monsterType, bossType=monsterBossType});
    }

    public void SetData(string type, int bosstype)
    {
        monsterType = type;
        monsterBossType = bosstype;
    }
}
