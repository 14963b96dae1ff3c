using UnityEngine;

/// <summary>
/// The camera over the city (UIManager.cityCamera). Its zoom glides to TargetZoom, a share
/// zoomSmoothFactor of the way a frame; with UseBoundary its position stays inside Boundary.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CityCamera : MonoBehaviour
{
    public float TargetZoom = 1f;
    public float zoomSmoothFactor = 0.2f;
    public bool UseBoundary = true;
    public Rect Boundary = new Rect(-2048f, -2048f, 4096f, 4096f);

    private Camera _camera;

    void Awake()
    {
        _camera = GetComponent<Camera>();
        if (_camera.orthographicSize > 0)
            TargetZoom = _camera.orthographicSize;
    }

    void LateUpdate()
    {
        _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, TargetZoom, Mathf.Clamp01(zoomSmoothFactor));
        if (UseBoundary)
        {
            Vector3 pos = transform.position;
            pos.x = Mathf.Clamp(pos.x, Boundary.xMin, Boundary.xMax);
            pos.y = Mathf.Clamp(pos.y, Boundary.yMin, Boundary.yMax);
            transform.position = pos;
        }
    }
}
