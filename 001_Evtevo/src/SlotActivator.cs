/*
 * Fires the GameObjects in _onActivations one per Trigger call, in array order, wrapping to the
 * first after the last.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SlotActivator : Action
{
    [SerializeField]
    private GameObject[] _onActivations;

    private int _currentIndex;

    public int CurrentIndex
    {
        get { return _currentIndex; }
        set { _currentIndex = value; }
    }

    public override void Trigger()
    {
        // Post-increment: with three entries, index 2 fires, the index becomes 3 and is reset to
        // 0.
        var triggerToTrigger = _onActivations[CurrentIndex++];
        if (CurrentIndex >= _onActivations.Length)
        {
            CurrentIndex = 0;
        }
        TriggerUtility.Trigger(triggerToTrigger, this);
    }
}
