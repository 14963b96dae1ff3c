/*
 * Holds the 1v1 ground's border objects: prepare and battle safe zones and monster borders, each
 * for side A and side B. Awake hides all six, so none shows until something activates it.
 */
using UnityEngine;

public class Alliance1v1MapGround : MonoBehaviour
{
    public GameObject BorderSafePrepareA;
    public GameObject BorderSafePrepareB;
    public GameObject BorderSafeBattleA;
    public GameObject BorderSafeBattleB;

    public GameObject BorderMonsterA;
    public GameObject BorderMonsterB;


    private void Awake()
    {
        BorderSafePrepareA.SetActive(false);
        BorderSafePrepareB.SetActive(false);
        BorderSafeBattleA.SetActive(false);
        BorderSafeBattleB.SetActive(false);
        BorderMonsterA.SetActive(false);
        BorderMonsterB.SetActive(false);
    }
}
