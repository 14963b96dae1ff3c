using UnityEngine;

/// <summary>
/// Used to store various utility functions.
/// </summary>

public static class U2DUtils
{
	/// <summary>
	/// Shared buffer: each call overwrites and returns this same array, so copy the corners before
	/// calling again.
	/// </summary>
	static Vector3[] m_Corners = new Vector3[4];

	/// <summary>
	/// Corners of the specified rectangle.
	/// </summary>

	static public Vector3[] CalculateRectCorners (Rect rect)
	{
		Vector2 x = rect.min;
		Vector2 y = rect.max;
		// Corner order: min, (min x, max y), max, (max x, min y).
		m_Corners[0] = x;
		m_Corners[1] = new Vector3(x.x, y.y);
		m_Corners[2] = y;
		m_Corners[3] = new Vector3(y.x, x.y);
		return m_Corners;
	}

	/// <summary>
	/// Wrapper function that transforms the corners of a rectangle given the specified transform.
	/// </summary>

	static public void TransformCorners (Vector3[] corners, Matrix4x4 transform)
	{
		corners[0] = transform.MultiplyPoint(corners[0]);
		corners[1] = transform.MultiplyPoint(corners[1]);
		corners[2] = transform.MultiplyPoint(corners[2]);
		corners[3] = transform.MultiplyPoint(corners[3]);
	}

	static public void ReallocateWhenNeeded<T> (ref T[] result, int newLen, T defaultValue)
	{
		// Never shrinks; a reused array is wholly reset to defaultValue, even past newLen.
		if (result == null || result.Length < newLen) {
			result = new T[newLen];
		}
		for(int i = 0, len = result.Length; i < len; i++) {
			result[i] = defaultValue;
		}
	}
}
