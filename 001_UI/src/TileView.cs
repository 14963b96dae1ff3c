using UnityEngine;

/// <summary>The view of a map tile: its object on the map (TileAsset) once the map has made it.</summary>
public class TileView
{
    public GameObject TileAsset;
}
