// Stand-in for NGUI's UIDrawCall: one batch of widget geometry of a panel, with the sorting and
// render queue it would be drawn with. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping
	{
		None = 0,
		TextureMask = 1,
		SoftClip = 3,
		ConstrainButDontClip = 4,
	}

	public UIPanel panel;
	public Material baseMaterial;
	public Texture mainTexture;
	public int renderQueue;
	public int sortingOrder;
	public string sortingLayerName;
	public int depthStart = int.MaxValue;
	public int depthEnd = int.MinValue;
	public List<UIWidget> widgets = new List<UIWidget>();

	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();

	static public implicit operator bool (UIDrawCall dc) { return dc != null; }
}
