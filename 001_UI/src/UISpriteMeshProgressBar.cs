using UnityEngine;

/// <summary>
/// A progress bar drawn with a mesh sprite on the map: the foreground's width follows the value
/// (0 to 1) over the full width.
/// </summary>
public class UISpriteMeshProgressBar : MonoBehaviour
{
    public UISpriteMesh foreground;
    public int fullWidth;

    public float Value { get; private set; }

    public void SetProgress(float value)
    {
        Value = Mathf.Clamp01(value);
        foreground.width = Mathf.RoundToInt(fullWidth * Value);
    }
}
