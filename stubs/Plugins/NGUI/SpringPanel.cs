// Stand-in for NGUI's SpringPanel: moves a scroll view's panel towards a target position frame by
// frame (the clip offset moves back by as much), then calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	UIScrollView mDrag;

	void Start ()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIScrollView>();
	}

	void Update ()
	{
		if (mPanel == null) Start();
		Transform t = transform;
		Vector3 before = t.localPosition;
		float k = 1f - Mathf.Exp(-strength * Time.deltaTime);
		Vector3 after = Vector3.Lerp(before, target, k);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		Vector3 offset = after - before;
		if (mDrag != null) mDrag.MoveRelative(offset);
		else
		{
			t.localPosition = after;
			if (mPanel != null)
			{
				Vector2 cr = mPanel.clipOffset;
				cr.x -= offset.x;
				cr.y -= offset.y;
				mPanel.clipOffset = cr;
			}
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
