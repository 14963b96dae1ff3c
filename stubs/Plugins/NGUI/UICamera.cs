// Stand-in for NGUI's UICamera: no input devices here; Click(go) plays one touch on an object
// (OnPress true/false, then OnClick sent to it, which its UIButton, UIToggle, UIEventTrigger and
// UIEventListener answer), with currentTouch/hoveredObject set as during a real touch. A disabled
// button (its collider off) takes no touch.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
	}

	static public List<UICamera> list = new List<UICamera>();
	static public UICamera current;
	static public MouseOrTouch currentTouch;
	static public GameObject hoveredObject;

	Camera mCam;
	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	static List<UICamera> sAll = new List<UICamera>();

	void Awake () { sAll.Add(this); }
	void OnDestroy () { sAll.Remove(this); }
	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	/// <summary>
	/// The UICamera whose camera draws the given layer, if any.
	/// </summary>
	static public UICamera FindCameraForLayer (int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera cam in list)
			if (cam.cachedCamera != null && (cam.cachedCamera.cullingMask & mask) != 0) return cam;
		return null;
	}

	/// <summary>
	/// A touch on the given object. Returns false when the object is missing or inactive (nothing to
	/// touch), or when the UICameras that draw its layer are all switched off (touch input is off).
	/// A touch on an object whose collider is off, or on a button that is not enabled (NGUI switches
	/// its collider off; the placeholders hold none), reaches nothing.
	/// </summary>
	static public bool Click (GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		foreach (Collider col in go.GetComponents<Collider>()) if (!col.enabled) return true;
		foreach (UIButton button in go.GetComponents<UIButton>()) if (!button.isEnabled) return true;
		UICamera cam = FindCameraForLayer(go.layer);
		if (cam == null)
		{
			int mask = 1 << go.layer;
			foreach (UICamera c in sAll)
				if (c != null && c.cachedCamera != null && (c.cachedCamera.cullingMask & mask) != 0) return false;
		}
		current = cam;
		Camera camera = cam != null ? cam.cachedCamera : NGUITools.FindCameraForLayer(go.layer);
		Vector2 pos = camera != null ? (Vector2)camera.WorldToScreenPoint(go.transform.position) : Vector2.zero;
		currentTouch = new MouseOrTouch { pos = pos, current = go };
		hoveredObject = go;
		try
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (go) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (go && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			currentTouch = null;
			current = null;
		}
		return true;
	}

	/// <summary>
	/// Finds the object under a screen position: the deepest active widget with a collider whose
	/// screen rectangle holds the point. Sets hoveredObject.
	/// </summary>
	static public bool Raycast (Vector3 inPos)
	{
		UIWidget best = null;
		foreach (UIWidget w in UIWidget.list)
		{
			if (w == null || !w.isActiveAndEnabled || w.GetComponent<Collider>() == null) continue;
			Camera cam = NGUITools.FindCameraForLayer(w.gameObject.layer);
			if (cam == null) continue;
			Vector3[] c = w.worldCorners;
			Vector3 a = cam.WorldToScreenPoint(c[0]);
			Vector3 b = cam.WorldToScreenPoint(c[2]);
			if (inPos.x < Mathf.Min(a.x, b.x) || inPos.x > Mathf.Max(a.x, b.x) || inPos.y < Mathf.Min(a.y, b.y) || inPos.y > Mathf.Max(a.y, b.y)) continue;
			if (best == null || w.raycastDepth > best.raycastDepth) best = w;
		}
		hoveredObject = best != null ? best.gameObject : null;
		return best != null;
	}
}
