// Stand-in for NGUI's UISprite: an atlas sprite named by spriteName. Keeps its state, draws nothing.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (string.IsNullOrEmpty(mSpriteName)) return;
		base.OnFill(verts, uvs, cols);
	}
}
