using UnityEngine;

/// <summary>
/// A sprite drawn as a mesh on the map (outside the UI's panels): its sprite and size in pixels.
/// </summary>
public class UISpriteMesh : MonoBehaviour
{
    public string spriteName;
    public int width;
    public int height;
}
