using UnityEngine;

/// <summary>
/// A mark on a minimap (a city, a leader, a member...) standing for a map location.
/// </summary>
public class PitMiniMapMaskItem : MonoBehaviour
{
    public Coordinate Location;

    public void SetData(Coordinate location)
    {
        Location = location;
    }
}
