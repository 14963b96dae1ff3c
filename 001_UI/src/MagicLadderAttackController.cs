/*
 * Starts and stops the troop animations under one attack-show board. PlayAction ignores its
 * argument and starts each child troop's BeginMove coroutine on that troop; Dispose releases and
 * disables them.
 */
using UnityEngine;

public class MagicLadderAttackController : MonoBehaviour
{
    public Camera cinematicCamera;
    /// <summary>
    /// Seconds the show lasts before the manager closes the top popup.
    /// </summary>
    public float battletime = 10f;

    public void PlayAction(int action)
    {
        BeginAttack();
    }

    private void BeginAttack()
    {
        MagicLadderTroopController[] trps = GetComponentsInChildren<MagicLadderTroopController>();
        foreach (var trp in trps)
        {
            trp.StartCoroutine(trp.BeginMove());
        }
    }

    public void Dispose()
    {
        MagicLadderTroopController[] trps = GetComponentsInChildren<MagicLadderTroopController>();
        foreach (var trp in trps)
        {
            trp.ReleaseTroops();
            trp.enabled = false;
        }
        StopAllCoroutines();
    }
}
