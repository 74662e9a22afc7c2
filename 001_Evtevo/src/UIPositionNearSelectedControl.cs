// The game's own NGUI menu marker (missing from the first commit), written from its callers.
using UnityEngine;

/// <summary>
/// Moves its object (a menu stripe) to the height of the selected control, plus _offset, keeping
/// its own x and z. Only controls under _controlsRoot count, when it is set.
/// </summary>
public class UIPositionNearSelectedControl : MonoBehaviour
{
	[SerializeField]
	private Transform _controlsRoot;

	[SerializeField]
	private float _offset;

	private void LateUpdate()
	{
		GameObject selected = UICamera.selectedObject;
		if (selected == null || !selected.activeInHierarchy || (_controlsRoot != null && !NGUITools.IsChild(_controlsRoot, selected.transform)))
		{
			return;
		}
		Vector3 position = transform.position;
		position.y = selected.transform.position.y + _offset;
		transform.position = position;
	}
}
