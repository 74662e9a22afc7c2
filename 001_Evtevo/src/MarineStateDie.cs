/*
 * Entering the state starts the deferred removal through MarineManager.Destroy.
 */
using UnityEngine;

public class MarineStateDie : MarineStateBase
{

    protected override void Enter()
    {
        base.Enter();

        Manager.Destroy();
    }
}
