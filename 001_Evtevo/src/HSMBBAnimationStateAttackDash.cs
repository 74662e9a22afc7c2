/*
 * Animation state for dash attacks. It plays the batman dash clip when the player's current state
 * is the batman dash attack state, and the combo dash clip otherwise. Entry rewinds and crossfades
 * the clip and snaps the animation vehicle to the player's orientation and position; Execute
 * repeats that alignment every frame.
 */
using UnityEngine;

public class HSMBBAnimationStateAttackDash : HSMBBAnimationStateBase<HSMBBAnimationStateAttackDash>
{
    [SerializeField]
    private PlayableAnimation _batmanDash;
    [SerializeField]
    private PlayableAnimation _comboDash;

    /// <summary>
    /// Chosen again on each Enter.
    /// </summary>
    private PlayableAnimation _currentAnimation;

    public override void Start()
    {
        base.Start();

        // Set animation speeds
        Singleton<BBAnimationController>.Instance.SetSpeed(_batmanDash);
        Singleton<BBAnimationController>.Instance.SetSpeed(_comboDash);
    }

    protected override void Enter()
    {
        base.Enter();

        // Compares with the player's current state at the moment of entry.
        if (Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateAttackBatmanDash.Instance)
        {
            _currentAnimation = _batmanDash;
        }
        else
        {
            _currentAnimation = _comboDash;
        }

        Singleton<BBAnimationController>.Instance.Rewind(_currentAnimation);
        // Uses the default crossfade time of 0.1 rather than this state's CrossfadeTime.
        Singleton<BBAnimationController>.Instance.Crossfade(_currentAnimation);

        // Get the physic's orientation angle
        float angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);

        // Sets the BBAnimationVehicle's rotation to BBControl's rotation
        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(90f);
        // The alignment here is adjusted by +90, opposite to the -90 used by the punch and
        // dash-finish states, while the rotation target is still the angle plus 90.
        Singleton<BBAnimationVehicle>.Instance.RotateImproved(angle + 90f);

        // Sets the BBAnimationVehicle's position to BBControl's position
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
    }

    protected override void Execute()
    {
        base.Execute();

        // Get the physic's orientation angle
        float angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);

        // Sets the BBAnimationVehicle's rotation to BBControl's rotation
        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(90f);
        // Repeated each Execute, with the same +90 alignment as in Enter.
        Singleton<BBAnimationVehicle>.Instance.RotateImproved(angle + 90f);

        // Sets the BBAnimationVehicle's position to BBControl's position
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
    }
}
