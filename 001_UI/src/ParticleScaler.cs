using UnityEngine;

/// <summary>
/// Scales the effect's object by particleScale when alsoScaleGameobject is set;
/// a change of particleScale applies from the next frame.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
    public bool alsoScaleGameobject = true;

    private float _appliedScale = 1f;

    void Update()
    {
        if (Mathf.Approximately(particleScale, _appliedScale) || _appliedScale == 0f)
            return;
        float factor = particleScale / _appliedScale;
        if (alsoScaleGameobject)
            transform.localScale *= factor;
        _appliedScale = particleScale;
    }
}
