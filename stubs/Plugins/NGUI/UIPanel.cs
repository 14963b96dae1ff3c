// Stand-in for NGUI's UIPanel: collects the widgets below it each frame, has them fill their
// geometry and batches it into draw calls (sorting order, sorting layer, render queue), keeps its
// clipping region and alpha. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved (UIPanel panel);

	static public List<UIPanel> list = new List<UIPanel>();

	public OnClippingMoved onClipMove;
	const int startingRenderQueue = 3000;
	public string sortingLayerName;
	public List<UIWidget> widgets = new List<UIWidget>();
	public List<UIDrawCall> drawCalls = new List<UIDrawCall>();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	Vector3[] mCorners = new Vector3[4];

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }

	/// <summary>
	/// Number of clipping panels from this one up, this one included.
	/// </summary>
	public int clipCount
	{
		get
		{
			int count = 0;
			for (UIPanel p = this; p != null; p = p.parentPanel)
				if (p.hasClipping) ++count;
			return count;
		}
	}

	public UIPanel parentPanel
	{
		get
		{
			Transform t = cachedTransform.parent;
			return t != null ? NGUITools.FindInParents<UIPanel>(t.gameObject) : null;
		}
	}

	/// <summary>
	/// Clipping centre and size before the offset: x, y centre, z, w size.
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set
		{
			if (mClipRange != value)
			{
				mClipRange = value;
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset != value)
			{
				mClipOffset = value;
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	/// <summary>
	/// The clipping region with the offset applied (the screen size when not clipping).
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == UIDrawCall.Clipping.None)
			{
				Vector2 size = GetViewSize();
				return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	/// <summary>
	/// Clip range handed to the draw calls' materials: centre and size.
	/// </summary>
	public Vector4 drawCallClipRange
	{
		get
		{
			Vector4 cr = finalClipRegion;
			cr.z *= 0.5f;
			cr.w *= 0.5f;
			return cr;
		}
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public Matrix4x4 worldToLocal { get { return cachedTransform.worldToLocalMatrix; } }

	public void SetRect (float x, float y, float width, float height)
	{
		int w = Mathf.FloorToInt(width + 0.5f);
		int h = Mathf.FloorToInt(height + 0.5f);
		w = ((w >> 1) << 1);
		h = ((h >> 1) << 1);
		baseClipRegion = new Vector4(x, y, w, h);
	}

	/// <summary>
	/// Size of the screen in the UI's virtual pixels.
	/// </summary>
	public Vector2 GetWindowSize ()
	{
		UIRoot rt = root;
		Vector2 size = new Vector2(Screen.width, Screen.height);
		if (rt != null) size *= rt.GetPixelSizeAdjustment(Screen.height);
		return size;
	}

	public Vector2 GetViewSize ()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		return GetWindowSize();
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w;
			float x1 = x0 + cr.z, y1 = y0 + cr.w;
			mCorners[0] = new Vector3(x0, y0);
			mCorners[1] = new Vector3(x0, y1);
			mCorners[2] = new Vector3(x1, y1);
			mCorners[3] = new Vector3(x1, y0);
			return mCorners;
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; ++i) c[i] = cachedTransform.TransformPoint(c[i]);
			return c;
		}
	}

	/// <summary>
	/// Offset that brings the given bounds (in the panel's space) inside the clipping region.
	/// </summary>
	public virtual Vector3 CalculateConstrainOffset (Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float offsetX = cr.z * 0.5f;
		float offsetY = cr.w * 0.5f;
		Vector2 minRect = new Vector2(min.x, min.y);
		Vector2 maxRect = new Vector2(max.x, max.y);
		Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
		Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea.x += mClipSoftness.x;
			minArea.y += mClipSoftness.y;
			maxArea.x -= mClipSoftness.x;
			maxArea.y -= mClipSoftness.y;
		}
		return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); drawCalls.Clear(); }

	void LateUpdate () { Fill(); }

	/// <summary>
	/// Rebuilds this panel's draw calls from its widgets: widgets sorted by depth, consecutive ones
	/// with the same material share a draw call; each draw call takes the next render queue.
	/// </summary>
	public void Fill ()
	{
		widgets.Clear();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (w.panel != this) continue;
			w.drawCall = null;
			if (w.enabled) widgets.Add(w);
		}
		widgets.Sort((a, b) => a.depth.CompareTo(b.depth));

		drawCalls.Clear();
		UIDrawCall dc = null;
		int rq = startingRenderQueue;
		foreach (UIWidget w in widgets)
		{
			w.UpdateGeometry();
			if (!w.hasVertices) continue;
			Material mat = w.material;
			if (dc == null || dc.baseMaterial != mat)
			{
				dc = new UIDrawCall();
				dc.panel = this;
				dc.baseMaterial = mat;
				dc.mainTexture = w.mainTexture;
				dc.sortingOrder = mSortingOrder;
				dc.sortingLayerName = sortingLayerName;
				dc.renderQueue = rq++;
				drawCalls.Add(dc);
			}
			dc.widgets.Add(w);
			dc.depthStart = Mathf.Min(dc.depthStart, w.depth);
			dc.depthEnd = Mathf.Max(dc.depthEnd, w.depth);
			Matrix4x4 toPanel = worldToLocal * w.cachedTransform.localToWorldMatrix;
			UIGeometry g = w.geometry;
			for (int i = 0; i < g.verts.size; ++i) dc.verts.Add(toPanel.MultiplyPoint3x4(g.verts[i]));
			for (int i = 0; i < g.uvs.size; ++i) dc.uvs.Add(g.uvs[i]);
			for (int i = 0; i < g.cols.size; ++i) dc.cols.Add(g.cols[i]);
			w.drawCall = dc;
		}
	}
}
