/*
 * Animation state that rewinds its single clip before crossfading on every entry. On each Execute
 * it moves the vehicle to the player, sets alignment 90 and rotates to the polled orientation
 * angle plus 90. Enter itself only moves the vehicle, without turning it.
 */
using UnityEngine;

public class HSMBBAnimationStateStroke : HSMBBAnimationStateBase<HSMBBAnimationStateStroke>
{
	[SerializeField]
	private PlayableAnimation _animationValues;

	public override void Start()
	{
		base.Start();
		if (_animationValues.AnimationClip)
		{
			BBAnimationController.Instance.SetLayer(_animationValues);
			BBAnimationController.Instance.SetSpeed(_animationValues);
		}
	}

	protected override void Enter()
	{
		base.Enter();
		// Rewind is called before Crossfade on each entry, including repeated entries.
		BBAnimationController.Instance.Rewind(_animationValues);
		BBAnimationController.Instance.Crossfade(_animationValues, CrossfadeTime);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}

	protected override void Execute()
	{
		base.Execute();
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		BBAnimationVehicle.Instance.AdjustAligmentImproved(90);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
	}

	protected override void Exit()
	{
		base.Exit();
	}
}
