/*
 * Idle dance state that picks a clip from a RandomBucket on each entry. It can scale the clip's
 * speed so the clip spans a set number of beats, and it seeks the clip to the matching point of
 * the beat grid. Beat callbacks from AudioSequencer raise CurrentBeat only while the state is
 * entered. Execute keeps the vehicle at the player's position, and Exit resets the Idle state with
 * IdleDefault.
 */
using UnityEngine;

public class HSMBBAnimationStateIdleDance1 : HSMBBAnimationStateBase<HSMBBAnimationStateIdleDance1>
{
	[SerializeField]
	private PlayableAnimationBeatDependent[] _danceAnimations;

	public PlayableAnimationBeatDependent CurrentAnimation
	{
		get { return _currentAnimation; }
	}

	public int CurrentBeat { get; private set; }
	
	private PlayableAnimationBeatDependent _currentAnimation;

	[SerializeField]
	private bool _syncToBeat = true;
	[SerializeField]
	private float _animationDurationInBeats = 2;
	[SerializeField]
	private float _animationStartOffset = 0.4f;

	private float _timeFactor;

	private RandomBucket _bucket;

	public override void Start()
	{
		base.Start();
		_bucket = new RandomBucket(0, _danceAnimations.Length, 1);
		AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
		for (int i = 0; i < _danceAnimations.Length; i++)
		{
			var animation = _danceAnimations[i];
			if (animation.AnimationClip)
			{
				BBAnimationController.Instance.SetLayer(animation);
				BBAnimationController.Instance.SetSpeed(animation);
			}
		}
	}

	public void OnEnable()
	{
		AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
	}

	public void OnDestroy()
	{
		AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
	}

	public void OnAudioSequencerEvent(int beat)
	{
		if (Entered)
		{
			CurrentBeat++;
		}
	}

	protected override void Enter()
	{
		base.Enter();
		CurrentBeat = 0;
		_currentAnimation = _danceAnimations[_bucket.Next];
		BBAnimationController.Instance.Crossfade(CurrentAnimation, CrossfadeTime);
		if (_syncToBeat)
		{
			// The factor is clip length over beat span: a 1.5 s clip with 0.5 s beats over 2 beats
			// gives 1.5.
			_timeFactor = _currentAnimation.AnimationClip.length / (AudioSequencer.Instance.BeatTime * _animationDurationInBeats);
			_currentAnimation.Speed = _timeFactor;
		}
		// With Beats 5, 0.1 s since the last beat, offset 0.4 and the values above, this gives
		// (0.1 + 5 % 2 * 0.5 + 0.4) * 1.5 = 1.5 clip seconds. With syncing off, the factor keeps
		// its last value, which is 0 before any synced entry.
		BBAnimationController.Instance.SetTime(_currentAnimation.Name, (HSMBBAnimationStateZero.Instance.TimeSinceLastBeat + HSMBBAnimationStateZero.Instance.Beats % _animationDurationInBeats * AudioSequencer.Instance.BeatTime + _animationStartOffset) * _timeFactor);
	}

	protected override void Execute()
	{
		base.Execute();
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
	}

	protected override void Exit()
	{
		base.Exit();
		HSMBBAnimationStateIdle.Instance.ResetToInitialState(HSMBBAnimationStateIdleDefault.Instance, true);
	}
}
