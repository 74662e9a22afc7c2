/*
 * Trigger action that sets the player's Health polling value to a fixed integer, converted to
 * float. The write is deferred through DelayExec with zero delay.
 */
using UnityEngine;

public class SetPlayerHealth : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    private int _health;

    public override void Trigger()
    {
        this.DelayExec(0, () =>
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, (float) _health, this);                
            });
    }
}
