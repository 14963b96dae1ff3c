/*
 * Component exposing an Icon field and a detail-click entry point.
 */
using UnityEngine;

public class TacticDetailOverview : MonoBehaviour
{
    public Icon TacticData;

    public void OnDetailClicked()
    {
    }
}
