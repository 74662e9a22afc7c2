/*
 * Forwards a trigger to its actions after a delay, provided the optional condition holds and, if
 * once-only is set, only the first time.
 */
using UnityEngine;

public class Relay : ActionTrigger 
{
    [SerializeField]
    private Condition _condition;
    [SerializeField]
    private bool _dynamic;
    [SerializeField]
    private float _timeBeforeTrigger;
    [SerializeField]
    private bool _triggerOnceOnly;
    
	/// <summary>
	/// Set as soon as the condition passes, not when Run executes, so a run still waiting on its
	/// delay already counts.
	/// </summary>
	private bool _hasBeenTriggered;

    public override void Trigger(EventData data)
    {
        if (_triggerOnceOnly == false || _triggerOnceOnly == true && _hasBeenTriggered == false)
        {
            if (_condition == null || _condition.Evaluate() == true)
            {
                _hasBeenTriggered = true;
                if (_dynamic == true && data != null)
                {
                    // Dynamic mode takes the delay from the incoming FloatData value and calls Run
                    // without passing the data on.
                    this.DelayExec(((FloatData)data).Value, () => Run());
                }
                else
                {
                    this.DelayExec(_timeBeforeTrigger, () => Run(data));
                }
            }
        }
    }
}
