using System.Collections;
using UnityEngine;

/// <summary>
/// One troop of the attack show: BeginMove walks it from where it stands to target over moveTime
/// seconds; ReleaseTroops takes its troop models away.
/// </summary>
public class MagicLadderTroopController : MonoBehaviour
{
    public Transform target;
    public float moveTime = 3f;
    public Transform troopRoot;

    public IEnumerator BeginMove()
    {
        if (target == null)
        {
            yield break;
        }
        Vector3 from = transform.position;
        float elapsed = 0f;
        while (elapsed < moveTime)
        {
            elapsed += Time.deltaTime;
            transform.position = Vector3.Lerp(from, target.position, moveTime > 0 ? Mathf.Clamp01(elapsed / moveTime) : 1f);
            yield return null;
        }
        transform.position = target.position;
    }

    public void ReleaseTroops()
    {
        StopAllCoroutines();
        if (troopRoot == null)
        {
            return;
        }
        for (int i = troopRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(troopRoot.GetChild(i).gameObject);
        }
    }
}
