/*
 * Draws editor gizmos for each child transform as a unit cube in the child's own space: gray when
 * not selected (edit mode only) and green when selected. It also holds serialized settings for how
 * colliders are drawn.
 */
using System;
using UnityEngine;

public class ColliderDraw : MonoBehaviour
{
	#region Inspector

	public float BoxThickness = 0.2f;
	public bool Hidden = true;
	/// <summary>
	/// Only bit 3 is set, i.e. layer index 3 alone.
	/// </summary>
	public LayerMask Layer = (LayerMask)(1 << 3);
	private Color32 _color = new Color32(100, 100, 100, 100);

	#region Popup

	public GameObject[] Cubes;
	public ColliderDrawType DrawType;
	public bool[] Hiddens;

	public bool Initialized;

	public float Overlap;
	public PointLink[] PointLinks;
	public Vector3[] Points;

	public GameObject Prefab;
	#endregion

	#endregion

	public enum ColliderDrawType
	{
		ColliderOnly,
		Box,
		CustomPrefab
	}

	[Serializable]
	public class PointLink
	{
		#region Inspector

		public GameObject[] Cubes;

		public int[] Links;

		public Vector3 Point;

		#endregion
	}

	private void OnDrawGizmos()
	{
		if (Application.isPlaying)
			return;

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);

			// Skips children whose origin falls outside the pixel rect of the camera currently
			// rendering gizmos.
			if (!Camera.current.pixelRect.Contains(Camera.current.WorldToScreenPoint(child.position)))
				continue;

			Gizmos.color = _color;
			// The child's matrix scales the unit cube: a child scaled (2, 1, 4) shows a 2×1×4 box.
			Gizmos.matrix = child.localToWorldMatrix;
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
			Gizmos.color = Color.clear;
			Gizmos.DrawCube(Vector3.zero, Vector3.one);
		}
	}

	private void OnDrawGizmosSelected()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);

			if (!Camera.current.pixelRect.Contains(Camera.current.WorldToScreenPoint(child.position)))
				continue;

			Gizmos.color = Color.green;
			Gizmos.matrix = child.localToWorldMatrix;
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
		}
	}

	/// <summary>
	/// Copies five drawing settings only; points, links, cubes and hidden flags stay as they are.
	/// </summary>
	public void CopySettingsFrom(ColliderDraw colliderDraw)
	{
		BoxThickness = colliderDraw.BoxThickness;
		DrawType = colliderDraw.DrawType;
		Overlap = colliderDraw.Overlap;
		Layer = colliderDraw.Layer;
		Prefab = colliderDraw.Prefab;
	}
}
