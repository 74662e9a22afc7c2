/*
 * Fires the trigger each frame the polled use-button-up-and-usable input reads true.
 */
using UnityEngine;

public class OnUseButtonUp : global::Evtevo.TriggerSystem.Trigger
{
    void Update()
    {
        if (Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsUseButtonUpAndUsable))
        {
            Run();
        }
    }
}
