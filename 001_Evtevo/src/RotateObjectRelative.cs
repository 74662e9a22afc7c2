/*
 * Turns a target's world yaw by _degreesToRotate. This happens at once when _time is zero or
 * negative. Otherwise FixedUpdate interpolates from the orientation taken at trigger time, then
 * snaps to the end and triggers _onRotationFinished.
 */
using UnityEngine;

public class RotateObjectRelative : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    [Range(-360, 360)]
    private float _degreesToRotate;
    [SerializeField]
    private Transform _objectToRotate;
    [SerializeField]
    private float _time;
    [SerializeField]
    private GameObject _onRotationFinished;
	
	private float _timeElapsed;
	private bool _rotate;
	private Quaternion _start;
	private Quaternion _finish;

    // Use this for initialization
    void Start()
    {
		
    }
	
	public void FixedUpdate()
	{
		if (_rotate)
		{
			if (_timeElapsed < _time)
			{
				if (_objectToRotate.rigidbody != null)
				{
					_objectToRotate.rigidbody.MoveRotation(Quaternion.Lerp(_start, _finish, _timeElapsed / _time));
				}
				else
				{
					_objectToRotate.rotation = Quaternion.Lerp(_start, _finish, _timeElapsed / _time);
				}
				
				// With _time 1 and a 0.02 s fixed step, each call advances t by 0.02.
				_timeElapsed += Time.deltaTime;
			}
			else
			{
				_rotate= false;
				
				if (_objectToRotate.rigidbody != null)
				{
					// Setting the final rotation directly makes sure the object ends exactly on
					// _finish, whatever the last interpolation step reached.
					_objectToRotate.rigidbody.rotation = _finish;
				}
				else
				{
					_objectToRotate.rotation = _finish;
				}
				
				TriggerUtility.Trigger(_onRotationFinished, this, null, null, false);
			}
		}
	}
	
	public override void Trigger()
	{
		if (_time > 0)
		{
			// Start and end are captured at trigger time, so triggering again mid-turn restarts
			// from the current orientation with a new end.
			_start = _objectToRotate.rotation;
			
			// With a yaw of 350 and 30 degrees to rotate, the end is Euler yaw 380, which is the
			// same orientation as 20.
			_finish = Quaternion.Euler(_objectToRotate.eulerAngles.x, _objectToRotate.eulerAngles.y + _degreesToRotate, _objectToRotate.eulerAngles.z);
			
			_timeElapsed = 0;
			_rotate = true;
		}
		else
		{
			_objectToRotate.eulerAngles = new Vector3(_objectToRotate.eulerAngles.x, _objectToRotate.eulerAngles.y + _degreesToRotate, _objectToRotate.eulerAngles.z);
		}
	}
}
