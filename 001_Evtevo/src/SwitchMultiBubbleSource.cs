/*
 * Trigger action that switches the referenced MultiBubbleSource to the configured index.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SwitchMultiBubbleSource : Action
{
    [SerializeField]
    private MultiBubbleSource _multiBubbleSource;

    [SerializeField]
    private int _switchToIndex;

    public override void Trigger()
    {
        _multiBubbleSource.Switch(_switchToIndex);
    }
}
