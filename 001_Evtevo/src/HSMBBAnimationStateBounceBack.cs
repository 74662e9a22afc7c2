/*
 * Animation state that crossfades into one configured clip and keeps the vehicle on the player. On
 * entry and on every Execute call it rotates the vehicle to the polled orientation angle and moves
 * it to the polled position. Entry sets alignment to 0, and each later Execute sets it to 90.
 */
using UnityEngine;

public class HSMBBAnimationStateBounceBack : HSMBBAnimationStateBase<HSMBBAnimationStateBounceBack>
{
	[SerializeField]
	private PlayableAnimation _animationValues;

	/// <summary>
	/// Layer and speed are registered with the controller only when a clip is assigned.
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
		// The heading is the polled angle plus a fixed 90, so an angle of 30 becomes 120.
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
