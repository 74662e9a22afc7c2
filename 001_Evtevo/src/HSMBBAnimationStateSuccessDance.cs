/*
 * Success dance state that cycles through its dances in order, one per entry. If syncing is on,
 * Start gives each dance its own speed factor from the beat length. Enter publishes the chosen
 * dance's StateChangeOnBeat as AnimationStateChangeBeat in PlayerValues, rewinds and crossfades
 * the dance, and sets rotation 0. It then seeks to the beat-aligned time using that dance's span,
 * offset and factor. Execute keeps the vehicle at the player's position.
 */
using UnityEngine;

public class HSMBBAnimationStateSuccessDance : HSMBBAnimationStateBase<HSMBBAnimationStateSuccessDance>
{
	[SerializeField]
	private PlayableAnimationSuccesfulDance[] _succesDances;

	private PlayableAnimationSuccesfulDance _currentAnimation;
	private int _currentAnimationIndex;
	[SerializeField]
	private bool _syncToBeat = true;
	
	private float _timeFactor;

	public override void Start()
	{
		base.Start();
		foreach (var animation in _succesDances)
		{
			BBAnimationController.Instance.SetSpeed(animation);
		}
		_currentAnimationIndex = 0;
		if (_syncToBeat)
		{
			foreach (var anim in _succesDances)
			{
				// Each dance gets its own factor: a 4 s clip over 4 beats of 0.5 s gives 2.
				anim.TimeFactor = anim.AnimationClip.length / (AudioSequencer.Instance.BeatTime * anim.AnimationDurationInBeats);
				anim.Speed = anim.TimeFactor;
			}
		}
	}

	protected override void Enter()
	{
		base.Enter();
		_currentAnimation = _succesDances[_currentAnimationIndex++];
		// Wraps to the first dance after the last, so two dances alternate.
		if (_currentAnimationIndex >= _succesDances.Length)
		{
			_currentAnimationIndex = 0;
		}
		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.AnimationStateChangeBeat, _currentAnimation.StateChangeOnBeat, this);
		BBAnimationController.Instance.Rewind(_currentAnimation);
		BBAnimationController.Instance.Crossfade(_currentAnimation, CrossfadeTime);
		BBAnimationVehicle.Instance.RotateImproved(0);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
		BBAnimationController.Instance.SetTime(_currentAnimation.Name, (HSMBBAnimationStateZero.Instance.TimeSinceLastBeat + HSMBBAnimationStateZero.Instance.Beats % _currentAnimation.AnimationDurationInBeats * AudioSequencer.Instance.BeatTime + _currentAnimation.AnimationStartOffset) * _currentAnimation.TimeFactor);
	}

	protected override void Execute()
	{
		base.Execute();
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}
}
