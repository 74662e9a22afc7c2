/*
 * Forwards a trigger to ActionTrigger's targets, optionally just once and optionally with the
 * incoming event data.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DirectRelay : ActionTrigger
{
    [SerializeField]
    private bool _triggerOnceOnly;
    [SerializeField]
    private bool _forwardData;
    private bool _hasBeenTriggered = false;

    public override void Trigger(EventData data)
    {
        // Passes the first time; after that, it passes only if once-only is off.
        if (!_triggerOnceOnly || (_triggerOnceOnly && !_hasBeenTriggered))
        {
            _hasBeenTriggered = true;
            // Data is forwarded only when it is asked for and present; otherwise Run is called
            // with no data.
            if (_forwardData && data != null)
            {
                Run(data);
            }
            else
            {
                Run();
            }
        }
    }
}
