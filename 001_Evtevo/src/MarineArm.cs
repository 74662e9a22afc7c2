/*
 * Trigger action that arms or disarms marines. When the event data is MarineEventData, it acts on
 * that event's single manager. Otherwise it acts on every configured group manager. Arming and
 * disarming both make the manager forget the player after _forgetPlayerTime. They differ in the
 * detection fade and the return flag they set.
 */
using System;
using Evtevo.TriggerSystem;
using UnitySteer.Behaviors;
using UnityEngine;

public class MarineArm : Evtevo.TriggerSystem.Action
{
    /// <summary>
    /// Chooses which branch Trigger takes, for both the single-marine path and the group path.
    /// </summary>
    private enum MarineArmEnum
    {
        Arm,
        DisarmAndCancelAttack
    }

    [SerializeField]
    private MarineArmEnum _armEnum = MarineArmEnum.Arm;

    [SerializeField]
    private MarineGroupManager[] _groupManagers;

    [SerializeField]
    private bool _showDebug;
    /// <summary>
    /// Passed to ForgetPlayer on both the arm and disarm paths of the single-marine branch. The
    /// group path does not use it.
    /// </summary>
    [SerializeField]
    private float _forgetPlayerTime = 2f;

    public override void Trigger(EventData data)
    {
        // A failed cast gives null, so any other data type falls through to the group branch
        // below.
        MarineEventData marineEventData = data as MarineEventData;
        if (marineEventData != null)
        {
            if (_armEnum == MarineArmEnum.Arm)
            {    
                if (marineEventData.Manager == null)
                    return;

                marineEventData.Manager.Armed = true;
                marineEventData.Manager.FadeDetectionValues(1f,5f);
                marineEventData.Manager.ForgetPlayer(_forgetPlayerTime);
            }
            else
            {
                if (marineEventData.Manager == null)
                    return;

                marineEventData.Manager.Armed = false;
                // Disarming also raises the external-return flag before forgetting the player,
                // then calls FadeDetectionValues with 0 and 0. Arming passes 1 and 5 instead.
                marineEventData.Manager._externalReturnTriggered = true;
                marineEventData.Manager.ForgetPlayer(_forgetPlayerTime);
                marineEventData.Manager.FadeDetectionValues(0f,0);
                
            }
        }
        else
        {
            // A null array makes a non-marine trigger do nothing.
            if (_groupManagers != null)
            {
                if (_armEnum == MarineArmEnum.Arm)
                {    
                    foreach (var gm in _groupManagers)
                    {
                        gm.Arm(true);
                    }
                }
                else
                {
                    foreach (var gm in _groupManagers)
                    {
                        gm.Arm(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the BoxCollider volume in translucent red for Arm or green for disarm. The box follows
    /// the object's transform.
    /// </summary>
    private void OnDrawGizmos()
    {
        //Debug Gizmos
        if (!_showDebug)
            return;


        BoxCollider coll = GetComponent<BoxCollider>();

        if (_armEnum == MarineArmEnum.Arm)
        {
            Gizmos.color = new Color(1, 0, 0, 0.2f);
        }
        else
        {
            Gizmos.color = new Color(0, 1, 0, 0.2f);
        }

        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(coll.center, coll.size);
    }
}
