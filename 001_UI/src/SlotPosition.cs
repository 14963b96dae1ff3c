/*
 * Marks one board slot with its index and local position.
 */
using UnityEngine;

public class SlotPosition : MonoBehaviour
{
    public int index;

    [HideInInspector]
    public Vector3 Position
    {
        get
        {
            return this.transform.localPosition;
        }
    }
}
