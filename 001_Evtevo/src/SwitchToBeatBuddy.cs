/*
 * Switches control to the BeatBuddy player through PlayerInteractions.
 */
using Evtevo.TriggerSystem;

public class SwitchToBeatBuddy : Action
{
    public override void Trigger()
    {
        PlayerInteractions.Instance.SwitchToBeatBuddy();
    }
}
