// Stand-in for NGUI's UIBasicSprite: the shared base of UISprite, UITexture and UI2DSprite; fills
// the quad of its rectangle.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		FillQuad(verts, uvs, cols, new Rect(0f, 0f, 1f, 1f));
	}
}
