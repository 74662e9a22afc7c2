/*
 * Fires this Trigger by calling Run whenever an OnClick message arrives.
 */
using Evtevo.TriggerSystem;

public class OnClickTrigger : Trigger
{
    private void OnClick()
    {
        this.Run();
    }
}
