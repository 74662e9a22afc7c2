/*
 * Animation state that cycles through a list of bullet clips, one per entry, and picks the
 * vehicle's alignment and rotation from the player's polled velocity. Enter takes the next clip,
 * rewinds and crossfades it, aligns and rotates once, and moves to the player. Execute only keeps
 * the position in sync, and Exit restores horizontal alignment 90.
 */
using UnityEngine;

public class HSMBBAnimationStateBullet : HSMBBAnimationStateBase<HSMBBAnimationStateBullet>
{
	[SerializeField]
	private PlayableAnimationBullet[] _animationValues;

	private PlayableAnimationBullet _currentAnimation;
	private int _currentAnimationIndex;

	public override void Start()
	{
		base.Start();
		foreach (var animation in _animationValues)
		{
			if (animation.AnimationClip)
			{
				BBAnimationController.Instance.SetLayer(animation);
				BBAnimationController.Instance.SetSpeed(animation);
			}
		}

		// Cycling starts at the first clip; Enter needs at least one entry in the array.
		_currentAnimationIndex = 0;
	}

	protected override void Enter()
	{
		base.Enter();
		_currentAnimation = _animationValues[_currentAnimationIndex++];
		// Wraps after the last clip, so with three clips the entries play 0, 1, 2, 0.
		if (_currentAnimationIndex >= _animationValues.Length)
		{
			_currentAnimationIndex = 0;
		}
		BBAnimationController.Instance.Rewind(_currentAnimation);
		BBAnimationController.Instance.Crossfade(_currentAnimation, CrossfadeTime);
		var movementVector = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Velocity, this);
		// Atan2(x, z) is positive for positive x, so velocity (1,0,0) gives about 1.57 and takes
		// the right-aligned branch. Zero velocity gives 0 and falls to the left branch with the
		// negated vector.
		var movementDirection = Mathf.Atan2(movementVector.x, movementVector.z);
		if (_currentAnimation.BackForward)
		{
			BBAnimationVehicle.Instance.AlignLeft();
			
			if (movementDirection > 0)
			{
			}
			else
			{
				BBAnimationVehicle.Instance.AlignHorizontal(270);
			}
			BBAnimationVehicle.Instance.RotateImproved(movementVector);
		}
		else if (movementDirection > 0)
		{
			BBAnimationVehicle.Instance.AlignRight();
			BBAnimationVehicle.Instance.RotateImproved(movementVector);
		}
		else
		{
			BBAnimationVehicle.Instance.AlignLeft();
			BBAnimationVehicle.Instance.RotateImproved(-movementVector);
		}
		
		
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
		BBAnimationVehicle.Instance.AlignHorizontal(90);
	}
}
