/*
 * Spawns troop groups on a board for the opening cinematic. Each GenerateOneTroop call copies the
 * child named source1 to a random point on a circle of radius 1000. It then copies the child named
 * force1, points that copy's OpeningTroopController at the new source, sets which unit kinds it
 * carries, and starts its BeginMove coroutine. BeginAttack starts BeginMove on every troop
 * controller under the board. PlayAction only switches the cinematic camera on if it is off.
 */
using System;
using UnityEngine;

public class PresureController : MonoBehaviour
{
    static private float radius = 1000;
    static private string sourcename = "source1";
    static private string troopname = "force1";

    public Camera cinematicCamera;

    public void PlayAction(int action)
    {
        if(!cinematicCamera.gameObject.activeSelf)
        {
            cinematicCamera.gameObject.SetActive(true);
        }
    }

    void BeginAttack()
    {
        OpeningTroopController[] objs = GetComponentsInChildren<OpeningTroopController>();
        foreach(OpeningTroopController f in objs)
        {
            f.StartCoroutine(f.BeginMove());
        }
    }

    public void GenerateOneTroop(bool needdragon = true, bool needtroop = true)
    {
        GameObject sourcetemp = Utils.FindChild(gameObject, sourcename);
        // The template stays in place. The copy is made under the same parent, so every call adds
        // a new source.
        GameObject source = Utils.DuplicateGOB(sourcetemp, sourcetemp.transform.parent);
        float ran = UnityEngine.Random.Range(0f, 360f);
        // A random angle in degrees is turned into radians. For example, 90° puts the source at
        // local (0, 1000).
        double radian = ran * Math.PI / 180;
        float y = (float)Math.Sin(radian) * radius;
        float x = (float)Math.Cos(radian) * radius;
        source.transform.localPosition = new Vector3(x, y, 0);

        GameObject troopstemp = Utils.FindChild(gameObject, troopname);
        GameObject troops = Utils.DuplicateGOB(troopstemp, troopstemp.transform.parent);
        OpeningTroopController con = troops.GetComponent<OpeningTroopController>();
        con.source = source.transform;
        // needdragon controls only the dragon. needtroop turns cavalry, infantry, ranged and siege
        // on or off together.
        con.hasDragon = needdragon;
        con.hasCavalry = needtroop;
        con.hasInfantry = needtroop;
        con.hasRanged = needtroop;
        con.hasSiege = needtroop;
        con.StartCoroutine(con.BeginMove());
    }
}
