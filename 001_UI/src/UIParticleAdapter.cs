/*
 * On the first Update, multiplies the sibling ParticleScaler's particle scale once by the x scale
 * of the nearest parent DesignResolution.
 */
using UnityEngine;

[RequireComponent( typeof(ParticleScaler) )]
public class UIParticleAdapter : MonoBehaviour
{
	bool _dirty = true;

	void Update()
	{
		if ( _dirty )
		{
			// Cleared before the lookup, so nothing is retried if either component is missing.
			_dirty = false;

			ParticleScaler particleScaler = GetComponent<ParticleScaler>();
			DesignResolution designResolution = GetComponentInParent<DesignResolution>();
			if ( particleScaler && designResolution )
				particleScaler.particleScale *= designResolution.transform.localScale.x;
		}
	}
}
