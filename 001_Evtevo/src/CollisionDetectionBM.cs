/*
 * Keeps one reachable CollisionDetection for the vehicle. The first instance to wake becomes
 * Instance; later instances only log themselves and the other instance, and stay unregistered.
 */
using UnityEngine;

public class CollisionDetectionBM : CollisionDetection
{
    private static CollisionDetectionBM _instance = null;
    public static CollisionDetectionBM Instance
    {
        get{ return _instance; }
    }

    private void Awake () 
    {
        if(_instance != null)
        {
            Debug.Log (string.Format ("Multiple instances of script {0}!", GetType ()), gameObject);
            Debug.Log ("Other instance: " + _instance , _instance);
            return;
        }

        _instance = this;
    }
}
