/*
 * Animation state that crossfades into one clip on entry. On every Execute call it picks right or
 * left alignment from the player's polled clockwise flag, then rotates to the orientation angle
 * plus 90 and moves to the player's position.
 */
using UnityEngine;

public class HSMBBAnimationStateRotate : HSMBBAnimationStateBase<HSMBBAnimationStateRotate>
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
		// Entry only moves the vehicle; rotation and alignment start with the first Execute.
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}

	protected override void Execute()
	{
		base.Execute();
		var rotateClockwise = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObjectClockwise, this);
		// The flag is re-read on each call, so flipping it switches the alignment on the next
		// Execute.
		if (rotateClockwise) BBAnimationVehicle.Instance.AlignRight();
		else BBAnimationVehicle.Instance.AlignLeft();
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}
}
