// Stand-in for NGUI's NGUIText: text alignment and the hex colour codes of NGUI markup ([RRGGBB]).
using UnityEngine;

static public class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	static int HexToDecimal (char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0xF;
	}

	/// <summary>
	/// Colour of the 8 hex digits RRGGBBAA that start at offset.
	/// </summary>
	static public Color32 ParseColor32 (string text, int offset)
	{
		int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
		int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
		int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
		int a = (HexToDecimal(text[offset + 6]) << 4) | HexToDecimal(text[offset + 7]);
		return new Color32((byte)r, (byte)g, (byte)b, (byte)a);
	}

	/// <summary>
	/// The colour as 6 hex digits RRGGBB.
	/// </summary>
	static public string EncodeColor (Color c)
	{
		Color32 c32 = c;
		return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
	}
}
