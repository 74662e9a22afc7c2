// The game's own math helpers (missing from the first commit), written from their callers.
using UnityEngine;

namespace EvtevoUtility
{
	public static class Math
	{
		/// <summary>
		/// Per channel from a to b, t clamped to 0..1.
		/// </summary>
		public static Color ColorLerp(Color a, Color b, float t)
		{
			return Color.Lerp(a, b, t);
		}
	}
}
