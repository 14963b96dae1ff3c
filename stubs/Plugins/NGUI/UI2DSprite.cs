// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite. Keeps its state, draws nothing.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;
	[SerializeField] Material mMat;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { if (mSprite != value) { mSprite = value; MarkAsChanged(); } }
	}

	public override Material material
	{
		get { return mMat; }
		set { if (mMat != value) { mMat = value; MarkAsChanged(); } }
	}

	public override Texture mainTexture
	{
		get { return mSprite != null ? mSprite.texture : (mMat != null ? mMat.mainTexture : null); }
		set { throw new System.NotImplementedException(GetType() + " has no mainTexture setter"); }
	}

	/// <summary>
	/// Sizes the widget to its sprite.
	/// </summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		if (mSprite == null) return;
		int w = Mathf.RoundToInt(mSprite.rect.width);
		int h = Mathf.RoundToInt(mSprite.rect.height);
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		width = w;
		height = h;
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mSprite == null) return;
		base.OnFill(verts, uvs, cols);
	}
}
