// Stand-in for NGUI's UILabel: keeps its text and text settings (what the player's "screen" prints); draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] bool mEncoding = true;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText != value) { mText = value; MarkAsChanged(); }
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { if (mAlignment != value) { mAlignment = value; MarkAsChanged(); } }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { if (mEffectStyle != value) { mEffectStyle = value; MarkAsChanged(); } }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (mEffectColor != value) { mEffectColor = value; MarkAsChanged(); } }
	}

	/// <summary>
	/// Whether NGUI colour codes in the text ([RRGGBB]...[-]) are read as markup.
	/// </summary>
	public bool supportEncoding
	{
		get { return mEncoding; }
		set { if (mEncoding != value) { mEncoding = value; MarkAsChanged(); } }
	}
}
