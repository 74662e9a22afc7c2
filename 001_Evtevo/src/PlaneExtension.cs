// The game's own plane conversions (missing from the first commit), written from their callers.
using UnityEngine;

/// <summary>
/// The game plays on the XZ plane: a Vector2 (x, y) stands for the world point (x, 0, y).
/// </summary>
public static class PlaneExtension
{
	public static Vector2 THToVector2(this Vector3 v)
	{
		return new Vector2(v.x, v.z);
	}

	public static Vector3 THToVector3(this Vector2 v)
	{
		return new Vector3(v.x, 0f, v.y);
	}
}
