/*
 * On Start, loads the configured resource into this object's required UITexture.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class SpineLoader : MonoBehaviour 
{
    [SerializeField]
    private string _resourcePath;

	void Start () 
    {
        UITexture texture = GetComponent<UITexture>();
        Utils.SetPortrait(texture, _resourcePath, false, false);
	}
}
