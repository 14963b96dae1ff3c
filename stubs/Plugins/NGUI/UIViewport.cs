// Stand-in for NGUI's UIViewport: each frame, limits its camera to the screen rectangle between two
// corner objects as the source camera sees them.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;

	Camera mCam;

	void LateUpdate ()
	{
		if (mCam == null) mCam = GetComponent<Camera>();
		if (mCam == null || sourceCamera == null || topLeft == null || bottomRight == null) return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
		if (mCam.rect != rect) mCam.rect = rect;
	}
}
