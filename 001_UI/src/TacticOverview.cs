/*
 * Component that only holds an Icon reference for tactic display.
 */
using UnityEngine;

public class TacticOverview : MonoBehaviour
{
    public Icon TacticData;

}
