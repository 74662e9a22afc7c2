/*
 * Two ways to leave the success dance for idle: a fresh action press, or reaching a scheduled
 * beat.
 */
using UnityEngine;

// Sucess dance state

public class HSMTSuccessDanceIdle1 : HSMTBBBase
{
    private void Start () 
    {
        TargetState = HSMBBStateIdle.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        return Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate,this);
    }
}


public class HSMTSuccessDanceIdle2 : HSMTBBBase
{
    HSMBBStateSuccessDance _stateSuccessDance = null;
    private void Start () 
    {
        TargetState = HSMBBStateIdle.Instance;
        _stateSuccessDance = HSMBBStateSuccessDance.Instance;
    }
    // If it is true - change state
    public override bool IsTriggered()
    {
        // The float beat from PlayerValues is truncated to int; 4.7 becomes 4, so beat 4 or any
        // later beat ends the dance.
        return _stateSuccessDance.AudioBeat >= (int)Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.AnimationStateChangeBeat,this);
    }
}
