/*
 * Trigger action that sets one GlobalProgressManager setting to a fixed boolean from the
 * inspector.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SetGlobalProgressSetting : Action
{
    [SerializeField]
    private GlobalProgressManager.Settings _setting;

    [SerializeField]
    private bool _value;

    public override void Trigger()
    {
        SingletonAutoInstance<GlobalProgressManager>.Instance.SetSetting(_setting, _value);
    }
}
