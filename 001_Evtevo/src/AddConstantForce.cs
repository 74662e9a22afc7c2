/*
 * Action that, when fired, passes this game object and _direction scaled by _magnitude (default
 * (10,0,0)) to PlayerInteractions.AddConstantForce.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatbuddyConstantForce Action")]
public class AddConstantForce : Evtevo.TriggerSystem.Action {
	[SerializeField] private Vector3 _direction = Vector3.right;
	[SerializeField] private float _magnitude = 10;

    private void Start() {
	}

    private void Update()
    {
    }

    public override void Trigger()
    {
        PlayerInteractions.Instance.AddConstantForce(gameObject, _direction * _magnitude);
    }
}
