/*
 * Plays one configured clip as an animation state and keeps the vehicle on the player. Enter and
 * Execute both read the polled orientation angle and position, rotate the vehicle to that angle
 * plus 90 and move it there. Alignment is set to 0 on Enter and to 90 on each Execute.
 */
using UnityEngine;

public class HSMBBAnimationStateBounceBackBullet : HSMBBAnimationStateBase<HSMBBAnimationStateBounceBackBullet>
{
	[SerializeField]
	private PlayableAnimation _animationValues;

	/// <summary>
	/// Layer and speed are registered only if a clip is set; otherwise the controller is left
	/// untouched for this state.
	/// </summary>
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
		BBAnimationController.Instance.Crossfade(_animationValues, CrossfadeTime);
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		BBAnimationVehicle.Instance.AdjustAligmentImproved(0);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}

	protected override void Execute()
	{
		base.Execute();
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		BBAnimationVehicle.Instance.AdjustAligmentImproved(90);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}
}
