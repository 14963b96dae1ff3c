// Stand-in for NGUI's UIGrid: Reposition lays the (active) children out in cells of
// cellWidth x cellHeight, maxPerLine to a line, in child order, around the pivot.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition ();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	bool mReposition = false;
	bool mInitDone = false;

	/// <summary>
	/// The children to lay out, in layout order.
	/// </summary>
	public List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		return list;
	}

	/// <summary>
	/// The child at the given place in layout order, or null past the end.
	/// </summary>
	public Transform GetChild (int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	protected virtual void Start ()
	{
		if (!mInitDone) { mInitDone = true; Reposition(); }
	}

	protected virtual void Update ()
	{
		if (mReposition) Reposition();
	}

	[ContextMenu("Execute")]
	public virtual void Reposition ()
	{
		mReposition = false;
		mInitDone = true;
		List<Transform> list = GetChildList();
		int count = list.Count;
		int perLine = maxPerLine > 0 ? maxPerLine : count;
		int lines = perLine > 0 ? (count + perLine - 1) / perLine : 0;
		int columns = arrangement == Arrangement.Vertical ? lines : Mathf.Min(perLine, count);
		int rows = arrangement == Arrangement.Vertical ? Mathf.Min(perLine, count) : lines;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx = po.x * (columns - 1) * cellWidth;
		float fy = (1f - po.y) * (rows - 1) * cellHeight;

		for (int i = 0; i < count; ++i)
		{
			Transform t = list[i];
			int inLine = maxPerLine > 0 ? i % maxPerLine : i;
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = arrangement == Arrangement.Vertical ? line : inLine;
			int y = arrangement == Arrangement.Vertical ? inLine : line;
			t.localPosition = new Vector3(cellWidth * x - fx, -cellHeight * y + fy, t.localPosition.z);
		}
		if (onReposition != null) onReposition();
	}
}
