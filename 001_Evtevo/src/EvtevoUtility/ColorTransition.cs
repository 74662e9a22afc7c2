// The game's own colour transitions (missing from the first commit), written from their callers.
using System.Collections;
using UnityEngine;

namespace EvtevoUtility
{
	public static class ColorTransition
	{
		/// <summary>
		/// A coroutine that moves the scene's ambient light from one colour to another over time seconds.
		/// </summary>
		public static IEnumerator LerpAmbientLight(Color from, Color to, float time)
		{
			for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime)
			{
				RenderSettings.ambientLight = Math.ColorLerp(from, to, elapsed / time);
				yield return null;
			}
			RenderSettings.ambientLight = to;
		}
	}
}
