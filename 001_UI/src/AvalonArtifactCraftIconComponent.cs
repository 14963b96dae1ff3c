using UnityEngine;

/// <summary>
/// The icon of an artifact, gem, emblem or statue in the craft and handbook views: its texture,
/// quality frame and name, with a scroll and a mask shown for the learned state.
/// </summary>
public class AvalonArtifactCraftIconComponent : MonoBehaviour
{
    public UITexture TexIcon;
    public UITexture TexFrame;
    public UILabel LabelName;
    public UISprite SpriteScroll;
    public UISprite SpriteMask;
}
