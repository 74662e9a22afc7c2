/*
 * Animation state for the finish of the batman dash. On entry it rewinds and crossfades its clip
 * and moves the animation vehicle to the player's position. Each Execute then aligns and rotates
 * the vehicle from the physics orientation angle and moves it to the position again.
 */
using UnityEngine;

public class HSMBBAnimationStateAttackBatmanDashFinish : HSMBBAnimationStateBase<HSMBBAnimationStateAttackBatmanDashFinish> {
    [SerializeField]
    private PlayableAnimationTimeDependent _batmanDashFinish;

    public override void Start()
    {
        // Needs the BBAnimationController singleton to exist when Start runs.
        base.Start();

        // Set animation speeds
        Singleton<BBAnimationController>.Instance.SetSpeed(_batmanDashFinish);
    }

    protected override void Enter()
    {
        base.Enter();

        // Rewinding before the crossfade restarts the clip from time zero on every entry instead
        // of continuing from where it last stopped.
        Singleton<BBAnimationController>.Instance.Rewind(_batmanDashFinish);
        Singleton<BBAnimationController>.Instance.Crossfade(_batmanDashFinish, CrossfadeTime);

        // Sets the BBAnimationVehicle's position to BBControl's position
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
    }

    protected override void Execute()
    {
        base.Execute();

        // Get the physic's orientation angle
        float angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);

        // Sets the BBAnimationVehicle's rotation to BBControl's rotation
        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(-90f);
        // The target rotation is the orientation angle plus 90; for example 30 becomes 120, paired
        // with an alignment adjustment of -90.
        Singleton<BBAnimationVehicle>.Instance.RotateImproved(angle + 90f);

        // Sets the BBAnimationVehicle's position to BBControl's position
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
    }
}
