using UnityEngine;

/// <summary>
/// The root of the city map prefab (Prefab/City/CityMap); the city's building objects live below it.
/// </summary>
public class CityMapPrefabs : MonoBehaviour
{
}
