using System.Collections;
using UnityEngine;

/// <summary>
/// A troop of the opening cinematic. BeginMove shows the unit groups its flags name (the children
/// Dragon, Cavalry, Infantry, Ranged and Siege) and marches it from source to where it stands.
/// </summary>
public class OpeningTroopController : MonoBehaviour
{
    public Transform source;
    public bool hasDragon;
    public bool hasCavalry;
    public bool hasInfantry;
    public bool hasRanged;
    public bool hasSiege;
    public float speed = 200f;

    public IEnumerator BeginMove()
    {
        ShowUnit("Dragon", hasDragon);
        ShowUnit("Cavalry", hasCavalry);
        ShowUnit("Infantry", hasInfantry);
        ShowUnit("Ranged", hasRanged);
        ShowUnit("Siege", hasSiege);

        Vector3 target = transform.position;
        transform.position = source.position;
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
    }

    private void ShowUnit(string unit, bool show)
    {
        Transform group = transform.Find(unit);
        if (group != null)
        {
            group.gameObject.SetActive(show);
        }
    }
}
