using UnityEngine;

/// <summary>
/// The name plate over a map tile (a building's, a monster's): a text mesh with the tile's name.
/// UpdateUI(tile) redraws it for the tile; OnFinalize clears it when the tile view is recycled.
/// </summary>
public class SpriteBanner : MonoBehaviour
{
    public TextMesh m_NameLabel;
    public MeshRenderer m_NameRenderer;

    public string Name
    {
        get { return m_NameLabel.text; }
        set { m_NameLabel.text = value; }
    }

    public virtual void UpdateUI(TileData tile)
    {
    }

    public virtual void OnFinalize()
    {
        Name = string.Empty;
    }
}
