/*
 * True while the object's X and Z position, world or local, lies inside a rectangle with its edges
 * included.
 */
using UnityEngine;

public class TranslationCondition : Condition {
	[SerializeField]
	private Vector2 _maxPos;
	[SerializeField]
	private Vector2 _minPos;
	[SerializeField]
	private bool _useLocalCoordinates;

	/// <summary>
	/// The editor default collapses the rectangle to the current point, so only that position
	/// passes until the limits are edited.
	/// </summary>
	private void Reset() {
		_minPos = new Vector2(transform.position.x,transform.position.z);
		_maxPos = new Vector2(transform.position.x,transform.position.z);
	}

	public override bool Evaluate() {
		Vector3 pos = _useLocalCoordinates ? transform.localPosition : transform.position;

		// Each vector's y holds the Z limit; Approximately lets float noise at an edge still count
		// as inside.
		return ((pos.x > _minPos.x) || Mathf.Approximately(pos.x,_minPos.x)) &&
				((pos.x < _maxPos.x) || Mathf.Approximately(pos.x, _maxPos.x)) &&
				((pos.z > _minPos.y) || Mathf.Approximately(pos.z, _minPos.y)) &&
				((pos.z < _maxPos.y) || Mathf.Approximately(pos.z, _maxPos.y));
	}
}
