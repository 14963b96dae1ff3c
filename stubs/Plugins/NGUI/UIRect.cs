// Stand-in for NGUI's UIRect: the base of widgets and panels (cached transform, alpha, corners, parent rect).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	Transform mTrans;
	GameObject mGo;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }

	public abstract float alpha { get; set; }

	/// <summary>
	/// Alpha multiplied by the alpha of every rect above it.
	/// </summary>
	public float finalAlpha
	{
		get
		{
			UIRect p = parent;
			return p != null ? alpha * p.finalAlpha : alpha;
		}
	}

	public abstract Vector3[] localCorners { get; }
	public abstract Vector3[] worldCorners { get; }

	/// <summary>
	/// The nearest UIRect on the objects above this one.
	/// </summary>
	public UIRect parent
	{
		get
		{
			Transform t = cachedTransform.parent;
			while (t != null)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
				t = t.parent;
			}
			return null;
		}
	}

	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(cachedGameObject); } }

	protected virtual void Awake () { }
}
