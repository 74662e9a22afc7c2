/*
 * Each frame, after other updates, smoothly turns this object to face the main camera found at
 * Start.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	private Transform _target;

	private Transform mTrans;

	public float speed = 8f;

	private void Start()
	{
		mTrans = base.transform;
		_target = Camera.main.transform;
	}

	private void LateUpdate()
	{
		if (!(_target == null))
		{
			Vector3 forward = _target.position - mTrans.position;
			float magnitude = forward.magnitude;
			// Skips the turn when the two positions nearly coincide, since LookRotation needs a
			// nonzero direction.
			if (magnitude > 0.001f)
			{
				Quaternion b = Quaternion.LookRotation(forward);
				// The clamp caps the step at 1. For example, speed 8 at 0.02 s per frame moves 16%
				// of the way.
				mTrans.rotation = Quaternion.Slerp(mTrans.rotation, b, Mathf.Clamp01(speed * Time.deltaTime));
			}
		}
	}
}
