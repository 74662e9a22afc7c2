/*
 * Awake makes the main camera the target, with an angle of this object's local yaw minus 90.
 */
using UnityEngine;

public class RotateObjectParentRotation : RotateObjectAbsolute {

    [SerializeField]
    private bool _useCamera = false;

	void Awake() {
		_angle = transform.localEulerAngles.y - 90f;

        _objectToRotate = Camera.main.transform;
	}
}
