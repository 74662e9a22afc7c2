/*
 * Player vehicle that keeps a static handle to the first instance and logs both objects when
 * another one awakes. It locks rigidbody rotation before the base start-up runs.
 */
using UnityEngine;

public class BB_Vehicle : PlayerVehicle {
    private static PlayerVehicle _instance;
    public static PlayerVehicle Instance { get { return _instance; } }

    void Awake () {
        if (_instance != null)
        {
            Debug.Log(string.Format ("Multiple instances of script {0}!", GetType()), gameObject);
            Debug.Log ("Other instance: " + _instance, _instance);
        }else
            _instance = this;
    }

    protected override void Start () {
        rigidbody.freezeRotation = true;

        base.Start();
   }
}
