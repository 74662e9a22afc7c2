/*
 * Base for player-state transitions that never fires by itself and does nothing when taken;
 * subclasses set TargetState and override IsTriggered.
 */
using UnityEngine;

public class HSMTBBBase : HSMTransition
{
    private HSMState _targetState = null;

    protected HSMState TargetState
    {
        get
        {
            return this._targetState;
        }
        set
        {
            this._targetState = value;
        }
    }

    /// <summary>
    /// Touch or on-screen mobile input counts any nonzero stick deflection, since float.Epsilon is
    /// the smallest positive float; other devices need 0.2.
    /// </summary>
    protected float _joystickMovementThreshold
    {
        get
        {
            if (InputDeviceManager.IsTouch || Singleton<InputDeviceManager>.Instance.InputDeviceSelect == InputDevice.MobileOnScreen)
            {
                return float.Epsilon;
            }

            return 0.2f;
        }
    }

    /// <summary>
    /// Needs TargetState set first. Example: current level 3 and target level 1 give 2.
    /// </summary>
    public override int GetLevel(HSMState currentState)
    {
        return (currentState.Level - this._targetState.Level);
    }

    public override bool IsTriggered()
    {
        return false;
    }

    public override HSMState GetTargetState()
    {
        return this._targetState;
    }

    public override void ExecuteTransitionAction()
    {
    }
}
