/*
 * Each trigger toggles a continuous yaw spin that turns the target by _degreesPerSecond every
 * physics step. A target with a rigidbody is turned with MoveRotation, and one without is turned
 * by setting its transform.
 */
using UnityEngine;

public class RotateObjectContinuously : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    [Range(-900, 900)]
    private float _degreesPerSecond;
	
	[SerializeField]
    private Transform _objectToRotate;
	private bool _rotate;

	void Start()
    {
		
    }

	void FixedUpdate()
	{
		if (_rotate)
		{
            if (_objectToRotate.rigidbody != null)
            {
                Vector3 rot = _objectToRotate.rigidbody.rotation.eulerAngles;
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so at 90 degrees per
                // second and a 0.02 s step each call adds 1.8 degrees.
                _objectToRotate.rigidbody.MoveRotation(Quaternion.Euler(rot.x, rot.y + (_degreesPerSecond * Time.deltaTime), rot.z));
            }
            else
            {
                Vector3 rot = _objectToRotate.rotation.eulerAngles;
                _objectToRotate.rotation = Quaternion.Euler(rot.x, rot.y + (_degreesPerSecond * Time.deltaTime), rot.z);
            }
            
		}
	}
	
	public override void Trigger()
    {
		_rotate = !_rotate;
    }
}
