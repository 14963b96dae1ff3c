using UnityEngine;

/// <summary>
/// The line a march draws on the map from where it starts to where it goes: laid under a parent
/// (the map) at the middle of the two points, turned toward the end and stretched to their distance.
/// OriginalPrefabName is the pool it came from (MarchPathCreator).
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class MarchPathScroll : MonoBehaviour
{
    public string OriginalPrefabName;
    public Vector3 StartPosition;
    public Vector3 EndPosition;

    /// <summary>start and end are world positions; they are kept in the parent's space.</summary>
    public void SetPath(Vector3 start, Vector3 end, Transform parent)
    {
        transform.SetParent(parent, false);
        StartPosition = parent.InverseTransformPoint(start);
        EndPosition = parent.InverseTransformPoint(end);
        Vector3 direction = EndPosition - StartPosition;
        transform.localPosition = (StartPosition + EndPosition) * 0.5f;
        transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        transform.localScale = new Vector3(direction.magnitude, 1f, 1f);
    }
}
