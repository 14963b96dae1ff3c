using UnityEngine;

/// <summary>
/// A text drawn in the map's world (over a monster, a march): the text it shows.
/// </summary>
public class U2DTextMesh : MonoBehaviour
{
    public string text;
}
