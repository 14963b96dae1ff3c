// Stand-in for NGUI's UICenterOnChild: springs the scroll view so that a child (the given one, or the
// one nearest the view's centre) sits in the middle of the panel.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	const float springStrength = 8f;

	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	UIScrollView scrollView { get { return NGUITools.FindInParents<UIScrollView>(gameObject); } }

	void Start () { Recenter(); }

	/// <summary>
	/// Centres on the active child nearest the panel's centre.
	/// </summary>
	public void Recenter ()
	{
		UIScrollView sv = scrollView;
		if (sv == null || sv.panel == null) return;
		Vector3[] corners = sv.panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		Transform closest = null;
		float min = float.MaxValue;
		Transform trans = transform;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		CenterOn(closest, center);
	}

	public void CenterOn (Transform target)
	{
		UIScrollView sv = scrollView;
		if (sv == null || sv.panel == null) return;
		Vector3[] corners = sv.panel.worldCorners;
		CenterOn(target, (corners[2] + corners[0]) * 0.5f);
	}

	void CenterOn (Transform target, Vector3 panelCenter)
	{
		UIScrollView sv = scrollView;
		if (target != null && sv != null && sv.panel != null)
		{
			Transform panelTrans = sv.panel.cachedTransform;
			mCenteredObject = target.gameObject;
			Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
			if (!sv.canMoveHorizontally) offset.x = 0f;
			if (!sv.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			SpringPanel.Begin(sv.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		}
		else mCenteredObject = null;
	}
}
