/*
 * Trigger action that sends a fixed Open or Close command to a GateOpenCloser. In Toggle mode it
 * reads the gate's current state and sends the opposite direction.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class GateStateChange : Action
{
    [SerializeField]
    private GateOpenCloser _gate;

    [SerializeField]
    private GateState _state;

    private enum GateState
    {
        Open,
        Close,
        Toggle
    }

    public override void Trigger()
    {
        switch (_state)
        {
            case GateState.Open:
                _gate.Trigger(new OpenCloseData(OpenCloseState.Open));
                break;
            case GateState.Close:
                _gate.Trigger(new OpenCloseData(OpenCloseState.Close));
                break;
            case GateState.Toggle:
                // Forced states count as their direction. A gate in any state other than these
                // four gets no command from Toggle.
                if (_gate.State == OpenCloseState.Open || _gate.State == OpenCloseState.ForceOpen)
                {
                    _gate.Trigger(new OpenCloseData(OpenCloseState.Close));
                }
                else if (_gate.State == OpenCloseState.Close || _gate.State == OpenCloseState.ForceClose)
                {
                    _gate.Trigger(new OpenCloseData(OpenCloseState.Open));
                }
                break;
        }
    }
}
