using UnityEngine;

/// <summary>
/// The camera over the mini map. GetAjustedPos gives the camera position that centres a point of
/// the mini map, kept inside the map (MapWidth x MapHeight) as far as the view (ViewWidth x
/// ViewHeight) allows.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MiniMapCamera : MonoBehaviour
{
    public float MapWidth = 1280f;
    public float MapHeight = 2560f;
    public float ViewWidth = 640f;
    public float ViewHeight = 1136f;

    public Vector3 GetAjustedPos(int x, int y)
    {
        float halfW = Mathf.Min(ViewWidth, MapWidth) / 2f;
        float halfH = Mathf.Min(ViewHeight, MapHeight) / 2f;
        return new Vector3(Mathf.Clamp(x, halfW, MapWidth - halfW), Mathf.Clamp(y, halfH, MapHeight - halfH), transform.position.z);
    }
}
