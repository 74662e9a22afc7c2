/*
 * Holds sprites, bounds and an image name, and draws the bounds when selected.
 */
using UnityEngine;

public class LightmapSectionNew : MonoBehaviour
	{
		public THSpriteInstanceRenderer[] Sprites;

		public Bounds Bounds;

		public string ImageName;

		private void OnDrawGizmosSelected()
		{
			Gizmos.DrawWireCube(Bounds.center, Bounds.size);
		}
	}
