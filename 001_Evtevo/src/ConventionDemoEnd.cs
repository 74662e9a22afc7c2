/*
 * Shows the demo-end screen at once and freezes the player one second later.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ConventionDemoEnd : Action
{
    public override void Trigger()
    {
        // Scheduled first, but runs after the screen call below.
        this.DelayExec(1f, () =>
        {
            PlayerInteractions.Instance.FreezePlayer(gameObject, true, -1f);
        });

        Singleton<CompleteScreenGUI>.Instance.ConventionDemoEnd();
    }
}
