/*
 * Switches control to the BeatMobile player through PlayerInteractions.
 */
using Evtevo.TriggerSystem;

public class SwitchToBeatMobile : Action
{
    public override void Trigger()
    {
        PlayerInteractions.Instance.SwitchToBeatMobile();
    }
}
