using System;
using UnityEngine;

/// <summary>
/// The effect a city's decoration (castle look) adds to the city on the map: UpdateUI loads the
/// decoration's effect prefab (Prefab/VFX/CityDecoration/&lt;decoration&gt;) under the city and
/// calls back once it is in; Clear takes it away.
/// </summary>
public class CityDecorationVFX : MonoBehaviour
{
    public const string VFX_PATH = "Prefab/VFX/CityDecoration/";

    private GameObject _effect;

    public void UpdateUI(string decoration, long cityLevel, Action onLoaded)
    {
        Clear();
        if (string.IsNullOrEmpty(decoration))
        {
            if (onLoaded != null)
                onLoaded();
            return;
        }
        PrefabManagerEx.Instance.SpawnAsync(VFX_PATH + decoration, transform, (go, userData) =>
        {
            _effect = go;
            if (onLoaded != null)
                onLoaded();
        }, null);
    }

    public void Clear()
    {
        if (_effect != null)
        {
            Destroy(_effect);
            _effect = null;
        }
    }

    public void StopParticles()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
            particles.Stop();
    }
}
