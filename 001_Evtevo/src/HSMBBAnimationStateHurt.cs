/*
 * Animation state that crossfades into one clip while the vehicle stays rotated to a fixed 0,
 * tracking only the player's position on Enter and on each Execute. Exit turns the vehicle back to
 * the polled orientation angle plus 90 and moves it once more, so the next state starts facing the
 * player's direction.
 */
using UnityEngine;

public class HSMBBAnimationStateHurt : HSMBBAnimationStateBase<HSMBBAnimationStateHurt>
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
		BBAnimationController.Instance.Crossfade(_animationValues, CrossfadeTime);
		BBAnimationVehicle.Instance.RotateImproved(0);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}
	
	protected override void Execute()
	{
		base.Execute();
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}

	protected override void Exit()
	{
		base.Exit();
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		// An orientation angle of 45, for example, is applied as 135.
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}
}
