// Stand-in for NGUI's UITable: Reposition lays the (active) children out in rows of `columns`,
// each cell as big as its widgets' bounds plus padding, going down (or up), around the pivot.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reposition measures each child's widget bounds, scaled by its local scale, and steps the
/// children along columns and rows sized to the widest and tallest cell in each, plus twice the
/// padding; a pivot other than TopLeft then shifts every child by the table's overall bounds.
/// Reposition runs at Start, and again in LateUpdate once repositionNow is set.
/// </summary>
public class UITable : UIWidgetContainer
{
	public delegate void OnReposition ();

	public enum Direction
	{
		Down,
		Up,
	}

	public int columns = 0;
	public Direction direction = Direction.Down;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	bool mReposition = false;
	bool mInitDone = false;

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

	protected virtual void Start ()
	{
		if (!mInitDone) { mInitDone = true; Reposition(); }
	}

	protected virtual void LateUpdate ()
	{
		if (mReposition) Reposition();
	}

	[ContextMenu("Execute")]
	public virtual void Reposition ()
	{
		mReposition = false;
		mInitDone = true;
		List<Transform> children = GetChildList();
		int count = children.Count;
		int perLine = columns > 0 ? columns : Mathf.Max(count, 1);
		int lines = (count + perLine - 1) / perLine;
		Bounds[] cells = new Bounds[count];
		Bounds[] colBounds = new Bounds[perLine];
		Bounds[] lineBounds = new Bounds[Mathf.Max(lines, 1)];

		for (int i = 0; i < count; ++i)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
			Vector3 scale = t.localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			cells[i] = b;
			colBounds[i % perLine].Encapsulate(b);
			lineBounds[i / perLine].Encapsulate(b);
		}

		Vector2 po = NGUIMath.GetPivotOffset(cellAlignment);
		float x = 0f, y = 0f;
		for (int i = 0; i < count; ++i)
		{
			Transform t = children[i];
			Bounds b = cells[i];
			Bounds bc = colBounds[i % perLine];
			Bounds bl = lineBounds[i / perLine];
			Vector3 pos = t.localPosition;
			pos.x = x + b.extents.x - b.center.x;
			pos.x -= Mathf.Lerp(0f, b.size.x - bc.size.x, po.x) - padding.x;
			if (direction == Direction.Down)
			{
				pos.y = -y - b.extents.y - b.center.y;
				pos.y += Mathf.Lerp(b.size.y - bl.size.y, 0f, po.y) - padding.y;
			}
			else
			{
				pos.y = y + b.extents.y - b.center.y;
				pos.y -= Mathf.Lerp(0f, b.size.y - bl.size.y, po.y) - padding.y;
			}
			t.localPosition = pos;
			x += bc.size.x + padding.x * 2f;
			if ((i + 1) % perLine == 0)
			{
				x = 0f;
				y += bl.size.y + padding.y * 2f;
			}
		}

		if (pivot != UIWidget.Pivot.TopLeft && count > 0)
		{
			po = NGUIMath.GetPivotOffset(pivot);
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
			float fx = Mathf.Lerp(0f, b.size.x, po.x);
			float fy = Mathf.Lerp(-b.size.y, 0f, po.y);
			foreach (Transform t in children)
			{
				Vector3 pos = t.localPosition;
				pos.x -= fx;
				pos.y -= fy;
				t.localPosition = pos;
			}
		}
		if (onReposition != null) onReposition();
	}
}
