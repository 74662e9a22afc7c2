/*
 * Trigger action that passes a stored index to the referenced StageSaver's SetIndex. The index is
 * hidden in the inspector and set through the Index property.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SetStageSaverStage : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    private StageSaver _stageSaver;

    [SerializeField]
    [HideInInspector]
    private int _index;

    public StageSaver StageSaver
    {
        get { return _stageSaver; }
        set { _stageSaver = value; }
    }

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public override void Trigger()
    {
        StageSaver.SetIndex(Index);
    }
}
