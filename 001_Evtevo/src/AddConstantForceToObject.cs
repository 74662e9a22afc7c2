/*
 * Pulls bodies inside this trigger toward a fixed point by passing a unit direction, computed once
 * in Start, and a magnitude to the ForcePush on each staying collider's parent.
 */
using System;
using UnityEngine;



public class AddConstantForceToObject : MonoBehaviour
{

    [SerializeField]
    private Transform _pullPoint;

    private Vector3 _direction;

    [SerializeField]
    private float _forceMagnitude = 10;

    // Use this for initialization
    void Start()
    {
        _direction = (_pullPoint.position - transform.position);
        _direction.Normalize();
    }

    void OnTriggerStay(Collider other)
    {

        if (!_pullPoint)
        {
            return;
        }
        // ForcePush is looked up on the collider's parent, so colliders without a parent are
        // ignored.
        Transform tr = other.transform.parent;
        if(tr != null)
        {
            ForcePush fp = tr.GetComponent<ForcePush>();
            
            if (!fp)
            {
                return;
            }
            fp.AddConstantForce(_direction, _forceMagnitude);            
        }

    }
}
