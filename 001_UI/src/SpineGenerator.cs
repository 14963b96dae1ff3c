/*
 * Loads a prefab asynchronously by path and parents a fresh instance under this object at zero
 * position and unit scale, replacing the instance from an earlier StartLoad.
 */
using UnityEngine;

/// <summary>Puts the Spine character prefab at spineobjectpath under itself when StartLoad runs.</summary>
public class SpineGenerator : MonoBehaviour
{
    public string spineobjectpath;

    private GameObject _spine;

    public void StartLoad()
    {
        // The old instance is destroyed before the load begins, so nothing shows while the new one
        // loads.
        if (_spine != null)
        {
            Destroy(_spine);
            _spine = null;
        }
        AssetManager.Instance.LoadAsync(spineobjectpath, (obj, success) =>
        {
            // this == null is Unity's check for a destroyed component, so a load that finishes
            // after this object is gone adds nothing.
            if (!success || obj == null || this == null)
                return;
            _spine = Instantiate(obj as GameObject);
            _spine.transform.SetParent(transform);
            _spine.transform.localPosition = Vector3.zero;
            _spine.transform.localScale = Vector3.one;
        }, typeof(GameObject));
    }
}
