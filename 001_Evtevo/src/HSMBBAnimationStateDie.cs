/*
 * Animation state that crossfades into one clip and sets the vehicle rotation to a fixed 0 on
 * entry instead of following the player's angle. On entry and on every Execute call it moves the
 * vehicle to the player's polled position.
 */
using UnityEngine;

public class HSMBBAnimationStateDie : HSMBBAnimationStateBase<HSMBBAnimationStateDie>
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
}
