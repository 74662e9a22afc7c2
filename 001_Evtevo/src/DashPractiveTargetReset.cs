/*
 * Trigger-system action that resets one chosen dash target over its own duration, without going
 * through the manager.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DashPractiveTargetReset : Action
{
    [SerializeField] private DashPracticeTarget _target;
    [SerializeField] private float _resetDuration = 0.5f;
    
    public override void Trigger()
    {
        _target.Reset(_resetDuration);
    }

    
}
