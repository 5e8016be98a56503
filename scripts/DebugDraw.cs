using UnityEngine;

/// <summary>
/// Debug drawing helpers of the pathfinding package.
/// </summary>
public class DebugDraw
{
	/// <summary>
	/// Draws the four edges of a flat rectangle of width (along x) and length (along z) centred on
	/// pos, for duration seconds.
	/// </summary>
	public static void Rect(Vector3 pos, float width, float length, Color color, float duration)
	{
		Vector3 a = pos + new Vector3(-width / 2, 0, -length / 2);
		Vector3 b = pos + new Vector3(width / 2, 0, -length / 2);
		Vector3 c = pos + new Vector3(width / 2, 0, length / 2);
		Vector3 d = pos + new Vector3(-width / 2, 0, length / 2);
		Debug.DrawLine(a, b, color, duration);
		Debug.DrawLine(b, c, color, duration);
		Debug.DrawLine(c, d, color, duration);
		Debug.DrawLine(d, a, color, duration);
	}
}
