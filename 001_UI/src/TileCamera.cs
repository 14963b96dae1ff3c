using UnityEngine;

/// <summary>
/// The camera over the world map (UIManager.tileCamera). It looks at a point of the map's world
/// space, goes there at once or glides there (SetTargetLookPosition), is dragged only when
/// EnableDragging, and can zoom in from afar (StartAutoZoom). The map follows what it looks at.
/// </summary>
[RequireComponent(typeof(Camera))]
public class TileCamera : MonoBehaviour
{
    public const float DEFAULT_SIZE = 5f;
    public const float AUTO_ZOOM_START_SIZE = 10f;
    /// <summary>Share of the remaining way covered per second when gliding or zooming.</summary>
    public float GlideSpeed = 8f;

    public bool EnableDragging = true;

    private Camera _camera;
    private Vector3 _target;
    private bool _gliding;
    private float _zoomTarget = DEFAULT_SIZE;

    public Camera Camera
    {
        get
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
                _camera.orthographic = true;
                _camera.orthographicSize = DEFAULT_SIZE;
            }
            return _camera;
        }
    }

    /// <summary>The point of the map the camera looks at (or glides to).</summary>
    public Vector3 LookPosition
    {
        get { return new Vector3(transform.position.x, transform.position.y, 0); }
    }

    public void SetTargetLookPosition(Vector3 position, bool animate = false)
    {
        _target = new Vector3(position.x, position.y, transform.position.z);
        _gliding = animate;
        if (!animate)
        {
            transform.position = _target;
        }
    }

    public void SetTargetLookLocation(Coordinate location, bool animate)
    {
        SetTargetLookPosition(MapUtils.GetMapData(location.K).ConvertTileKXYToWorldPosition(location), animate);
    }

    public void StartAutoZoom()
    {
        Camera.orthographicSize = AUTO_ZOOM_START_SIZE;
        _zoomTarget = DEFAULT_SIZE;
    }

    public void Translate(Vector3 delta)
    {
        transform.position += new Vector3(delta.x, delta.y, 0);
        _target += new Vector3(delta.x, delta.y, 0);
    }

    /// <summary>The point of the map (z = 0) under a screen position.</summary>
    public Vector3 GetWorldHitPoint(Vector2 screenPosition)
    {
        Vector3 point = Camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
        return new Vector3(point.x, point.y, 0);
    }

    /// <summary>The part of the map in view (world units).</summary>
    public Rect GetViewport()
    {
        float height = Camera.orthographicSize * 2f;
        float width = height * Camera.aspect;
        return new Rect(transform.position.x - width / 2f, transform.position.y - height / 2f, width, height);
    }

    void Update()
    {
        float step = Mathf.Clamp01(GlideSpeed * Time.deltaTime);
        if (_gliding)
        {
            transform.position = Vector3.Lerp(transform.position, _target, step);
            if (Vector3.Distance(transform.position, _target) < 0.001f)
            {
                transform.position = _target;
                _gliding = false;
            }
        }
        if (!Mathf.Approximately(Camera.orthographicSize, _zoomTarget))
        {
            Camera.orthographicSize = Mathf.Lerp(Camera.orthographicSize, _zoomTarget, step);
        }
    }
}
