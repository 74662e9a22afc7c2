/*
 * Trigger action that stores a boolean under a string key in the active level's custom data,
 * through LevelProgressManager. Key and value are set in the inspector or through the properties.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SetCustomLevelData : Action
{
    [SerializeField]
    private string _key;

    [SerializeField]
    private bool _value = true;

    public string Key
    {
        get { return _key; }
        set { _key = value; }
    }

    public bool Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override void Trigger()
    {
        Singleton<LevelProgressManager>.Instance.ActiveLevelData.SetCustomData(Key, Value);
    }
}
