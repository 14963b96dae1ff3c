// Stand-in for NGUI's UIWidget: a rectangle with colour, size, pivot and depth that fills geometry
// for its panel's draw call. Keeps its state and draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	public delegate void OnDimensionsChanged ();

	/// <summary>
	/// Every enabled widget.
	/// </summary>
	static public List<UIWidget> list = new List<UIWidget>();

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public OnDimensionsChanged onChange;
	public float aspectRatio = 1f;
	AspectRatioSource mKeepAspect = AspectRatioSource.Free;
	public UIGeometry geometry = new UIGeometry();

	[System.NonSerialized] public UIPanel mPanel;
	[System.NonSerialized] public UIDrawCall drawCall;

	protected bool mChanged = true;
	Vector3[] mCorners = new Vector3[4];

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				// Keeps the rectangle where it is on screen: the transform moves by the pivot's shift.
				Vector3 before = worldCorners[0];
				mPivot = value;
				Vector3 after = worldCorners[0];
				cachedTransform.position += before - after;
				MarkAsChanged();
			}
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			int min = minWidth;
			if (value < min) value = min;
			if (mWidth != value)
			{
				mWidth = value;
				if (mKeepAspect == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
				MarkAsChanged();
				if (onChange != null) onChange();
			}
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			int min = minHeight;
			if (value < min) value = min;
			if (mHeight != value)
			{
				mHeight = value;
				if (mKeepAspect == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
				MarkAsChanged();
				if (onChange != null) onChange();
			}
		}
	}

	/// <summary>
	/// When set to keep the aspect ratio, the ratio of the current size is kept from then on.
	/// </summary>
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspect; }
		set
		{
			mKeepAspect = value;
			if (value != AspectRatioSource.Free && mHeight != 0) aspectRatio = (float)mWidth / mHeight;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
	}

	/// <summary>
	/// Depth used to pick the object under a touch: the panel's depth comes first.
	/// </summary>
	public int raycastDepth { get { UIPanel p = panel; return p != null ? p.depth * 1000 + mDepth : mDepth; } }

	/// <summary>
	/// The nearest panel above this widget.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null || !cachedTransform.IsChildOf(mPanel.cachedTransform)) mPanel = NGUITools.FindInParents<UIPanel>(cachedGameObject);
			return mPanel;
		}
		set { mPanel = value; }
	}

	public virtual Material material { get { return null; } set { throw new System.NotImplementedException(GetType() + " has no material setter"); } }
	public virtual Texture mainTexture { get { Material mat = material; return mat != null ? mat.mainTexture : null; } set { throw new System.NotImplementedException(GetType() + " has no mainTexture setter"); } }
	public virtual Shader shader { get { Material mat = material; return mat != null ? mat.shader : null; } set { throw new System.NotImplementedException(GetType() + " has no shader setter"); } }

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }
	public virtual bool isVisible { get { return finalAlpha > 0.001f && enabled && gameObject.activeInHierarchy; } }
	public bool hasVertices { get { return geometry != null && geometry.hasVertices; } }

	/// <summary>
	/// Drawing rectangle in local space: x, y are the bottom-left corner, z, w the top-right.
	/// </summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	/// <summary>
	/// Corners in local space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public override Vector3[] localCorners
	{
		get
		{
			Vector4 d = drawingDimensions;
			mCorners[0] = new Vector3(d.x, d.y);
			mCorners[1] = new Vector3(d.x, d.w);
			mCorners[2] = new Vector3(d.z, d.w);
			mCorners[3] = new Vector3(d.z, d.y);
			return mCorners;
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	/// <summary>
	/// Fits the object's box collider to the widget's rectangle.
	/// </summary>
	public void ResizeCollider ()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector4 d = drawingDimensions;
		box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, box.center.z);
		box.size = new Vector3(d.z - d.x, d.w - d.y, box.size.z);
	}

	/// <summary>
	/// Bounds of the widget's rectangle in its own space.
	/// </summary>
	public Bounds CalculateBounds ()
	{
		Vector3[] c = localCorners;
		Bounds b = new Bounds(c[0], Vector3.zero);
		for (int i = 1; i < 4; ++i) b.Encapsulate(c[i]);
		return b;
	}

	public void SetDimensions (int w, int h) { width = w; height = h; }

	public virtual void MarkAsChanged () { mChanged = true; }

	public virtual void MakePixelPerfect ()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
		cachedTransform.localScale = new Vector3(1f, 1f, cachedTransform.localScale.z);
	}

	/// <summary>
	/// Refills the geometry through OnFill. Returns true when the geometry was rebuilt.
	/// </summary>
	public bool UpdateGeometry ()
	{
		if (!mChanged && geometry.hasVertices) return false;
		mChanged = false;
		geometry.Clear();
		if (isVisible) OnFill(geometry.verts, geometry.uvs, geometry.cols);
		return true;
	}

	/// <summary>
	/// Fills the widget's geometry; a plain widget has none.
	/// </summary>
	public virtual void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	/// <summary>
	/// The quad of the drawing rectangle in the widget's colour, used by the sprites and textures.
	/// </summary>
	protected void FillQuad (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect uv)
	{
		Vector4 d = drawingDimensions;
		verts.Add(new Vector3(d.x, d.y));
		verts.Add(new Vector3(d.x, d.w));
		verts.Add(new Vector3(d.z, d.w));
		verts.Add(new Vector3(d.z, d.y));
		uvs.Add(new Vector2(uv.xMin, uv.yMin));
		uvs.Add(new Vector2(uv.xMin, uv.yMax));
		uvs.Add(new Vector2(uv.xMax, uv.yMax));
		uvs.Add(new Vector2(uv.xMax, uv.yMin));
		Color32 c = new Color(mColor.r, mColor.g, mColor.b, finalAlpha);
		for (int i = 0; i < 4; ++i) cols.Add(c);
	}

	protected virtual void OnEnable () { list.Add(this); mChanged = true; }
	protected virtual void OnDisable () { list.Remove(this); drawCall = null; }
}
