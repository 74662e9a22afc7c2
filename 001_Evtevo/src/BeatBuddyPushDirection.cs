/*
 * Action that pushes along a flat unit vector pointing from _pushedFrom toward this object, with
 * strength over time from the _forceMagnitude curve.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatBuddyPushDirection Action")]
public class BeatBuddyPushDirection : Evtevo.TriggerSystem.Action {
	[SerializeField] private AnimationCurve _forceMagnitude;
    [SerializeField] private GameObject _pushedFrom;
	[SerializeField] private bool _showDebug;

    private Vector3 Direction;

	private void Start () {
        // Computed once, so later movement of either object does not change the push direction.
        Direction = transform.position - _pushedFrom.transform.position;
		// Height is dropped before normalizing; if both objects share X and Z the vector
		// normalizes to zero.
		Direction.y = 0;
		Direction.Normalize();
	}

	public override void Trigger()
	{
		PlayerInteractions.Instance.AddTimeDependentForce(gameObject, Direction, _forceMagnitude);
	}
}
