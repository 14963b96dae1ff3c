using UnityEngine;

/// <summary>
/// The text colours of the UI, and the NGUI colour markup around a text.
/// </summary>
public static class ColorConstant
{
    public static readonly Color Green = new Color(0.294f, 0.788f, 0.188f);
    public static readonly Color Red = new Color(0.914f, 0.196f, 0.180f);
    public static readonly Color White = Color.white;
    public static readonly Color Grey = new Color(0.6f, 0.6f, 0.6f);
    public static readonly Color Orange = new Color(0.992f, 0.537f, 0f);
    public static readonly Color Blue = new Color(0.251f, 0.627f, 0.957f);
    public static readonly Color Yellow = new Color(1f, 0.867f, 0.208f);

    /// <summary>
    /// The text in NGUI markup: "[rrggbb]text[-]".
    /// </summary>
    public static string FormatWithColor(string text, Color color)
    {
        Color32 c = color;
        return string.Format("[{0:X2}{1:X2}{2:X2}]{3}[-]", c.r, c.g, c.b, text);
    }
}
