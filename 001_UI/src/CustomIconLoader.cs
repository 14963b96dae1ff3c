using UnityEngine;

/// <summary>
/// Puts a player's portrait on a texture: the built-in portrait at the path. A portrait the player
/// uploaded (customIcon) comes from the game's picture service, which this build does not reach,
/// so the built-in one shows.
/// </summary>
public class CustomIconLoader
{
    private static CustomIconLoader _instance;
    public static CustomIconLoader Instance
    {
        get { return _instance ?? (_instance = new CustomIconLoader()); }
    }

    public void requestCustomIcon(UITexture texture, string defaultPath, string customIcon, bool useCache = true)
    {
        if (texture == null || string.IsNullOrEmpty(defaultPath))
            return;
        var tex = AssetManager.Instance.Load(defaultPath, typeof(Texture2D)) as Texture;
        if (tex != null)
            texture.mainTexture = tex;
    }
}
