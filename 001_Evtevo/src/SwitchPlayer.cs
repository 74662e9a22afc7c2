/*
 * Tells PlayerInteractions to change the player's state.
 */
using Evtevo.TriggerSystem;

public class SwitchPlayer : Action
{
    public override void Trigger()
    {
        PlayerInteractions.Instance.ChangeState();
    }
}
