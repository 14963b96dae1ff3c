/*
 * Sizes the particle effects on a PVE tile to its world scale. On the first Update it reads the
 * tile's lossy scale and sets the particle scale to x times 100, without scaling the object. The
 * ParticleScaler is added to this object on first use. A lossy x of 0.01 gives a particle scale of
 * 1. _dirty is not set true again in this class, so only that first frame applies.
 */
using UnityEngine;

public class UIKingdomTileAdapter : MonoBehaviour
{
    private PVETile _pveTile;
    private ParticleScaler _particleScaler;
    private bool _dirty = true;

    protected PVETile CachedPveTile {
        get {
            if (_pveTile == null) {
                _pveTile = GetComponent<PVETile>();
            }
            return _pveTile;
        }
    }

    private ParticleScaler CachedParticleScaler {
        get {
            if (_particleScaler == null) {
                _particleScaler = gameObject.AddComponent<ParticleScaler>();
            }
            return _particleScaler;
        }
    }

    void Update()
    {
        if (_dirty) {
            _dirty = false;
            var pveTile = CachedPveTile;
            var lossyScale = pveTile.transform.lossyScale;
            CachedParticleScaler.alsoScaleGameobject = false;
            CachedParticleScaler.particleScale = lossyScale.x * 100f;
        }
    }
}
