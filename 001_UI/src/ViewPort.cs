/*
 * Enlarges an orthographic camera on screens narrower than x:y so it keeps the width that size
 * gives at x:y.
 */
using UnityEngine;

public class ViewPort : MonoBehaviour
{
    public float size = 0;
    public int x = 16;
    public int y = 9;

    void Start()
    {
        Camera cam = GetComponent<Camera>();
        if (null != cam)
        {
            float currRate = (float)Screen.width / Screen.height;
            if (currRate >= x * 1f / y)
                return;

            // Example: size 5, a 16:9 target and a 4:3 screen give 5 × 1.78 / 1.33 ≈ 6.67.
            cam.orthographicSize = size * (x * 1f / y) / currRate;
        }
    }
}
