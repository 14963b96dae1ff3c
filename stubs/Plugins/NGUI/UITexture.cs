// Stand-in for NGUI's UITexture: a widget showing one texture (or a material). Keeps its state, draws nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			if (mMat != null) return mMat.mainTexture;
			return null;
		}
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}

	public override Material material
	{
		get { return mMat; }
		set { if (mMat != value) { mMat = value; MarkAsChanged(); } }
	}

	public override Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set { mShader = value; MarkAsChanged(); }
	}

	/// <summary>
	/// Sizes the widget to its texture.
	/// </summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		int w = tex.width;
		int h = tex.height;
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		width = w;
		height = h;
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mainTexture == null && mMat == null) return;
		base.OnFill(verts, uvs, cols);
	}
}
