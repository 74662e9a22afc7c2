/*
 * Base for animation-state transitions. It remembers the HSMState on its own GameObject as the
 * associated state and never fires by default. When taken, it passes its serialized crossfade time
 * to the target state if that state implements IHSMBBAnimationStateCrossfade. Subclasses assign
 * TargetState in Start and override IsTriggered.
 */
using UnityEngine;

public class TBBAnimBase : HSMTransition
{
    private HSMState _targetState = null;

    private HSMState _associatedState;

    [SerializeField]
    private float _crossfadeTime = 0.1f;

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

    protected float CrossfadeTime
    {
        get
        {
            return _crossfadeTime;
        }
    }

    protected HSMState AssociatedState
    {
        get
        {
            return this._associatedState;
        }
        set
        {
            this._associatedState = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Fetched in Awake so subclasses can rely on it from Start onward.
        AssociatedState = (HSMState)this.GetComponent(typeof(HSMState));
    }

    public override int GetLevel(HSMState currentState)
    {
        // Needs TargetState set first. Example: current level 3 and target level 1 give 2.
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
        // A target without the crossfade interface keeps its own crossfade time.
        var crossfade = TargetState as IHSMBBAnimationStateCrossfade;
        if (crossfade != null)
        {
            crossfade.SetCrossfadeTime(CrossfadeTime, this);
        }
    }
}
