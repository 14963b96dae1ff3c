using UnityEngine;

/// <summary>
/// Scales the UI below it from the design resolution to the screen: its local scale is the
/// screen's height over designHeight, or its width over designWidth when the screen is narrower
/// than the design.
/// </summary>
public class DesignResolution : MonoBehaviour
{
    public float designWidth = 2048f;
    public float designHeight = 1536f;

    void Awake()
    {
        Apply();
    }

    public void Apply()
    {
        float byHeight = Screen.height / designHeight;
        float byWidth = Screen.width / designWidth;
        float scale = Screen.width / (float)Screen.height < designWidth / designHeight ? byWidth : byHeight;
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
