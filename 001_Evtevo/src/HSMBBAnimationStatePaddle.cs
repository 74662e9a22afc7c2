/*
 * Animation state that crossfades into one clip and keeps the vehicle on the player. Enter sets
 * alignment to 90 once; it then rotates to the polled orientation angle plus 90 and moves to the
 * polled position, as every Execute call does. Execute leaves alignment untouched.
 */
using UnityEngine;

public class HSMBBAnimationStatePaddle : HSMBBAnimationStateBase<HSMBBAnimationStatePaddle>
{
	[SerializeField]
	private PlayableAnimation _animationValues;

	/// <summary>
	/// Clip layer and speed are registered with the controller only when a clip is assigned.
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
		BBAnimationVehicle.Instance.AdjustAligmentImproved(90);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}

	protected override void Execute()
	{
		base.Execute();
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}
}
