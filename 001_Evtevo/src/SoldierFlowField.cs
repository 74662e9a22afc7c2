/*
 * Sets a flow field force on the soldier group from event data. The force points along this
 * object's right axis with the configured magnitude, and both the zone and the direction can be
 * drawn as gizmos.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SoldierFlowField : Action  
{
    [SerializeField, Range(0, 1)]
    private float _magnitude;
    [SerializeField]
    private bool _showDebug;

    public override void Trigger(EventData data)
    {
        //cast SoldierEventData to soldierdata
        SoldierEventData soldierData = data as SoldierEventData;
        if (soldierData != null)
        {
            //set current flowfield force
            soldierData.Manager.SetFlowFieldForce(transform.right, _magnitude);
        }
    }

    private void OnDrawGizmos()
    {
        if (_showDebug)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            Gizmos.color = new Color(0, 0, 1, 0.5f);
            Gizmos.DrawCube(boxCollider.center, boxCollider.size);

            // Returns to world space so the ray starts at the world position and its length
            // follows the x scale.
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.white;
            Gizmos.DrawRay(transform.position, transform.right*transform.localScale.x);
        }
    }
}
