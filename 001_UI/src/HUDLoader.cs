/*
 * When the component wakes, it loads the HUD prefab named by _hudName under HUD_PATH. It then
 * attaches an instance as its child with zero local position and unit scale.
 */
using UnityEngine;

public class HUDLoader : MonoBehaviour
{
	public const string HUD_PATH = "Prefab/UI/Huds/";
	[SerializeField]
	string _hudName;
	GameObject _hud;

	void Awake()
	{
		if (_hud == null)
		{
			AssetManager.Instance.LoadAsync(
				HUD_PATH + _hudName,
				(obj, ret) =>
				{
					if (!ret)
						return;
					// The load is asynchronous, so the component may already be destroyed when the
					// callback runs. Unity's overloaded null check detects that.
					if (this == null || gameObject == null)
						return;
					GameObject go = obj as GameObject;
					_hud = GameObject.Instantiate<GameObject>(go);
					_hud.transform.SetParent(this.transform);
					_hud.transform.localPosition = Vector3.zero;
					_hud.transform.localScale = Vector3.one;
				});
		}
	}
}
