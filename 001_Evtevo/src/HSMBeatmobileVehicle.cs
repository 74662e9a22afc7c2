/*
 * Vehicle singleton that, each physics step, turns its rigidbody to the main camera's yaw.
 */
using UnityEngine;

public class HSMBeatmobileVehicle : PlayerVehicle
{
    static PlayerVehicle _instance = null;
    Camera _camera = null;

    public static PlayerVehicle Instance
    {
        get{ return _instance; }
    }

    void Awake () 
    {
        if(_instance != null)
        {
            Debug.Log (string.Format ("Multiple instances of script {0}!", GetType ()), gameObject);
            Debug.Log ("Other instance: " + _instance , _instance);
        }
        else
        {
            _instance = this;
        }

        _camera = Camera.main;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Only the y Euler angle is replaced; a body at (10, 30, 5) with camera yaw 90 becomes
        // (10, 90, 5).
        Vector3 vehicleAngle = rigidbody.rotation.eulerAngles;
        vehicleAngle.y = _camera.transform.rotation.eulerAngles.y;
        rigidbody.rotation = Quaternion.Euler(vehicleAngle);
    }
}
