using UnityEngine;

/// <summary>
/// A marker drawn over a map tile (a coloured crystal) that shows who holds the tile; each kind
/// of marker decides in UpdateUI how the tile shows.
/// </summary>
public abstract class SpriteIndicator : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer m_Crystal;

    public abstract void UpdateUI(TileData tile);
}
