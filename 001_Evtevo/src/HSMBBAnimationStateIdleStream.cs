/*
 * Idle state that plays one clip whose speed factor is computed once in Start from the beat
 * length. On each entry it crossfades the clip, seeks it to the beat-aligned time, and sets the
 * vehicle to alignment 90 facing the player's orientation plus 90. Execute repeats the alignment,
 * rotation and move.
 */
using UnityEngine;

public class HSMBBAnimationStateIdleStream : HSMBBAnimationStateBase<HSMBBAnimationStateIdleStream>
{
	[SerializeField]
	private PlayableAnimation _animationValues;

	[SerializeField]
	private bool _syncToBeat = true;

	[SerializeField]
	private float _animationDurationInBeats = 2;

	[SerializeField]
	private float _animationStartOffset = 0.4f;

	private float _timeFactor;

	public override void Start()
	{
		base.Start();
		if (_animationValues.AnimationClip)
		{
			BBAnimationController.Instance.SetLayer(_animationValues);
			BBAnimationController.Instance.SetSpeed(_animationValues);
		}
		if (_syncToBeat)
		{
			// The factor is computed only here, so BeatTime changes after Start are not picked up.
			// A 1 s clip with 0.25 s beats over 2 beats gives factor 2.
			_timeFactor = _animationValues.AnimationClip.length / (AudioSequencer.Instance.BeatTime * _animationDurationInBeats);
			_animationValues.Speed = _timeFactor;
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
		// If syncing is off, the factor stays 0, so every entry seeks to time 0.
		BBAnimationController.Instance.SetTime(_animationValues.Name, (HSMBBAnimationStateZero.Instance.TimeSinceLastBeat + HSMBBAnimationStateZero.Instance.Beats % _animationDurationInBeats * AudioSequencer.Instance.BeatTime + _animationStartOffset) * _timeFactor);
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
