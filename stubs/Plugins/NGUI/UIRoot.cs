// Stand-in for NGUI's UIRoot: the top of the UI; its virtual screen height (manualHeight) sets the
// size of one UI pixel.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	/// <summary>
	/// Virtual pixels per screen pixel for a screen of the given height.
	/// </summary>
	public float GetPixelSizeAdjustment (int height)
	{
		height = Mathf.Max(2, height);
		return (float)manualHeight / height;
	}
}
