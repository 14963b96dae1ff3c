using UnityEngine;

/// <summary>
/// What the player does on the kingdom map: a touch on a tile selects it (CurTile) and opens the
/// ring of buttons for it; the ring's buttons act on the selected tile.
/// </summary>
public class PVPController : MonoBehaviour
{
    public TileData CurTile { get; private set; }

    public void SelectTile(Coordinate location)
    {
        CurTile = PVPMapData.MapData.GetReferenceAt(location);
    }

    public void CloseCircle()
    {
        CurTile = null;
    }
}
