// The game's own vector and transform helpers (missing from the first commit), written from their callers.
using UnityEngine;

public static class VectorExtension
{
	public static Vector3 Offset(this Vector3 v, float x, float y, float z)
	{
		return new Vector3(v.x + x, v.y + y, v.z + z);
	}

	/// <summary>
	/// Turns the transform about its own up axis: the game plays on the XZ plane.
	/// </summary>
	public static void CustomRotateRelative(this Transform transform, float degrees)
	{
		transform.Rotate(0f, degrees, 0f);
	}
}
