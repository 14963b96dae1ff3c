// Stand-in for NGUI's NGUITools: the hierarchy helpers the game calls, done through the engine stand-in.
using UnityEngine;

static public class NGUITools
{
	static public void SetActive (GameObject go, bool state) { SetActive(go, state, true); }

	static public void SetActive (GameObject go, bool state, bool compatibilityMode)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	static public bool GetActive (GameObject go) { return go != null && go.activeInHierarchy; }

	static public bool GetActive (Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	/// <summary>
	/// A new empty child object with the parent's layer.
	/// </summary>
	static public GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	/// <summary>
	/// A copy of the prefab placed under the parent at the origin, unrotated, unscaled, on the parent's layer.
	/// </summary>
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(go, parent);
		return go;
	}

	static void Attach (GameObject go, GameObject parent)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	static public T AddMissingComponent<T> (this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	static public void SetLayer (GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>
	/// Destroys the object; a GameObject leaves its parent at once so that layouts no longer count it.
	/// </summary>
	static public void Destroy (Object obj)
	{
		if (obj == null) return;
		if (obj is Transform) obj = (obj as Transform).gameObject;
		if (obj is GameObject) (obj as GameObject).transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>
	/// The camera that draws the given layer: a UICamera's first, else any camera whose culling mask holds it.
	/// </summary>
	static public Camera FindCameraForLayer (int layer)
	{
		UICamera uicam = UICamera.FindCameraForLayer(layer);
		if (uicam != null) return uicam.cachedCamera;
		int mask = 1 << layer;
		foreach (Camera cam in Camera.allCameras)
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	static public T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		// the nearest one that is there first (a placeholder prefab's GetComponent adds a missing one on the spot)
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] held = t.GetComponents<T>();
			if (held.Length > 0) return held[0];
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
