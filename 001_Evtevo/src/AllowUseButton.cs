/*
 * Trigger action that sets whether the use button is usable, registering itself as the setter with
 * the player polling station.
 */
using UnityEngine;

public class AllowUseButton : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    private bool _allowUseButton;

    public override void Trigger()
    {
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, _allowUseButton, this);
    }
}
