/*
 * Arms or disarms the soldier group carried in soldier event data, and can draw its box collider
 * as a tinted gizmo in the editor.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SoldierArm : Action 
{
    private enum SoldierArmEnum
    {
        Arm,
        Disarm
    } 
    [SerializeField] 
    private SoldierArmEnum _armEnum;
    [SerializeField]
    private bool _showDebug;

    public override void Trigger(EventData data)
    {
        //cast SoldierEventData to soldierdata
        SoldierEventData soldierData = data as SoldierEventData;
        // Data of any other type, or null, is ignored, because the as cast yields null.
        if (soldierData != null)
        {
            if (_armEnum == SoldierArmEnum.Arm)
            {
                soldierData.Manager.Armed = true;
                soldierData.Manager.MaximizeDetectionValues(10);
            }
            else
            {
                soldierData.Manager.Armed = false;
                soldierData.Manager.ReduceDetectionValues();
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (_showDebug)
        {
            // Debug drawing needs a BoxCollider on this same object.
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            if (_armEnum == SoldierArmEnum.Arm)
            {
                // Red marks arming zones and green marks disarming zones, both mostly transparent.
                Gizmos.color = new Color(1, 0, 0, 0.2f);
            }
            else
            {
                Gizmos.color = new Color(0, 1, 0, 0.2f);
            }

            // Drawing in local space makes the cube follow the collider's position, rotation and
            // scale.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawCube(boxCollider.center, boxCollider.size);
        }
    }
}
