/*
 * Sets a target's local yaw to _angle while keeping its local X and Z angles. This happens at once
 * when _time is zero or negative. Otherwise a coroutine interpolates over _time seconds and then
 * triggers _onRotationFinished.
 */
using UnityEngine;
using System.Collections;

public class RotateObjectAbsolute : Evtevo.TriggerSystem.Action {
	[SerializeField]
	[Range(-360, 360)]
	protected float _angle;
	[SerializeField]
	protected Transform _objectToRotate;
	[SerializeField]
	private float _time;
	[SerializeField]
	private GameObject _onRotationFinished;

	private float _timeElapsed;
	private Coroutine _rotation;
	
	public override void Trigger() {
		if (_time > 0) {
			if (_rotation != null) {
				// Triggering again stops the running rotation and restarts it from the current
				// orientation.
				StopCoroutine(_rotation);
			}
			_rotation = StartCoroutine(DoRotate());
		} else { 
            _objectToRotate.transform.localEulerAngles = new Vector3(_objectToRotate.transform.localEulerAngles.x, _angle, _objectToRotate.transform.localEulerAngles.z);
		}
	}

	private IEnumerator DoRotate() {
		Quaternion start = _objectToRotate.localRotation;
		// The X and Z angles are read once here, so changes to them during the turn are
		// overwritten.
		Quaternion finish = Quaternion.Euler(_objectToRotate.transform.localEulerAngles.x, _angle, _objectToRotate.transform.localEulerAngles.z);

		_timeElapsed = 0;
		while(_timeElapsed < _time) {
			// This Lerp writes local rotation, matching the target built from local angles, so a
			// rotated parent does not change the result.
			_objectToRotate.localRotation = Quaternion.Lerp(start, finish, _timeElapsed / _time);

			yield return new WaitForEndOfFrame();
			// Time is added after the yield, so the first frame uses t = 0; with _time 2 and 0.5 s
			// elapsed, t is 0.25.
			_timeElapsed += Time.deltaTime;
		}
		
		_objectToRotate.localRotation = finish;
		TriggerUtility.Trigger(_onRotationFinished, this, null, null, false);
	}
}
