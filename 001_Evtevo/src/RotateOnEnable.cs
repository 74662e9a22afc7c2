/*
 * Sets this object's world rotation from the configured Euler angles once, in Awake rather than on
 * each enable.
 */
using UnityEngine;

public class RotateOnEnable : MonoBehaviour
{
    [SerializeField]
    private Vector3 _rotation;

    private void Awake()
    {
        this.transform.rotation = Quaternion.Euler(this._rotation);
    }
}
