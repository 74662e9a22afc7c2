// The game's own small engine helpers (missing from the first commit), written from their callers.
using UnityEngine;

public static class UnityUtils
{
	/// <summary>
	/// The first T on the object itself or on one of its parents, or null.
	/// </summary>
	public static T FindInParents<T>(this GameObject go) where T : Component
	{
		return NGUITools.FindInParents<T>(go);
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}
}
