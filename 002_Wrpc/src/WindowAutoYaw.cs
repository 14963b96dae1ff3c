using UnityEngine;

/// <summary>
/// Script example that adds 3D-looking yaw to the window as the mouse moves around.
/// </summary>

[AddComponentMenu("NGUI/Examples/Window Auto-Yaw")]
public class WindowAutoYaw : MonoBehaviour
{
	public int updateOrder = 0;
	public Camera uiCamera;
	public float yawAmount = 20f;

	Transform mTrans;

	/// <summary>
	/// Resets the tilt so a disabled window is left facing straight ahead.
	/// </summary>
	void OnDisable () { mTrans.localRotation = Quaternion.identity; }

	void OnEnable ()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mTrans = transform;
	}

	void Update ()
	{
		if (uiCamera != null)
		{
			Vector3 pos = uiCamera.WorldToViewportPoint(mTrans.position);
			// Viewport x of 0..1 becomes -1..1 and is scaled by yawAmount, e.g. x 0.75 with
			// yawAmount 20 gives a yaw of 10 degrees.
			mTrans.localRotation = Quaternion.Euler(0f, (pos.x * 2f - 1f) * yawAmount, 0f);
		}
	}
}
