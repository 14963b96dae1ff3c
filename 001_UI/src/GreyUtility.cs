using UnityEngine;

/// <summary>
/// Tints the widgets of an object: grey for what cannot be used, back to normal, or a given
/// colour; the alpha of each widget stays. With recursive, the widgets below it are tinted too.
/// </summary>
public static class GreyUtility
{
    public static readonly Color GREY = new Color(0.5f, 0.5f, 0.5f);

    public static void Grey(GameObject go, bool recursive = true)
    {
        Custom(go, GREY, recursive);
    }

    public static void Normal(GameObject go, bool recursive = true)
    {
        Custom(go, Color.white, recursive);
    }

    public static void SetGrey(GameObject go, bool grey, bool recursive = true)
    {
        Custom(go, grey ? GREY : Color.white, recursive);
    }

    public static void Custom(GameObject go, Color color, bool recursive = true)
    {
        if (go == null)
            return;
        var widgets = recursive ? go.GetComponentsInChildren<UIWidget>(true) : go.GetComponents<UIWidget>();
        foreach (var widget in widgets)
            widget.color = new Color(color.r, color.g, color.b, widget.color.a);
    }
}
