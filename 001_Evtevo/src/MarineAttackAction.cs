/*
 * Trigger action that orders each listed marine group to start an attack.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class MarineAttackAction : ActionTrigger
{
    [SerializeField]
    private MarineGroupManager[] _marineGroupManagers;

    public override void Trigger()
    {
        foreach (var mgr in this._marineGroupManagers)
        {
            mgr.Attack();
        }
    }
}
