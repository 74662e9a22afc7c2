/*
 * Default idle state that plays one clip locked to the audio beat grid while the vehicle follows
 * the player. Enter adopts the Idle state's crossfade time, moves and turns the vehicle, rewinds
 * and crossfades the clip, and resets CurrentBeat. If syncing is on, it also rescales the clip
 * speed to the beat span; it then seeks to the beat-aligned time. Execute keeps the position and
 * heading in sync.
 */
using UnityEngine;

public class HSMBBAnimationStateIdleDefault : HSMBBAnimationStateBase<HSMBBAnimationStateIdleDefault>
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

	public int CurrentBeat {
		get;
		set;
	}
	

	public override void Start()
	{
		base.Start();
		BBAnimationVehicle.Instance.AlignLeft();
		AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
		if (_animationValues.AnimationClip)
		{
			BBAnimationController.Instance.SetLayer(_animationValues);
			BBAnimationController.Instance.SetSpeed(_animationValues);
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
		// This must run before Crossfade so that the crossfade uses the Idle parent's time.
		SetCrossfadeTime(HSMBBAnimationStateIdle.Instance.CrossfadeTime, this);
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		BBAnimationVehicle.Instance.AdjustAligmentImproved(90);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
		BBAnimationController.Instance.Rewind(_animationValues);
		BBAnimationController.Instance.Crossfade(_animationValues, CrossfadeTime);
		CurrentBeat = 0;
		if (_syncToBeat)
		{
			// A 2 s clip with 0.5 s beats over 2 beats gives factor 2, so the clip plays twice as
			// fast and spans exactly two beats.
			_timeFactor = _animationValues.AnimationClip.length / (AudioSequencer.Instance.BeatTime * _animationDurationInBeats);
			_animationValues.Speed = _timeFactor;
		}
		// (Beats % span) * BeatTime plus the time since the last beat gives the real time into the
		// current span. Adding the start offset and scaling by the factor turns that into clip
		// time.
		BBAnimationController.Instance.SetTime(_animationValues.Name, (HSMBBAnimationStateZero.Instance.TimeSinceLastBeat + HSMBBAnimationStateZero.Instance.Beats % _animationDurationInBeats * AudioSequencer.Instance.BeatTime + _animationStartOffset) * _timeFactor);
	}
	
	protected override void Execute()
	{
		base.Execute();
		BBAnimationVehicle.Instance.MoveToPosition(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
		var movementDirection = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		BBAnimationVehicle.Instance.RotateImproved(movementDirection + 90);
	}
}
