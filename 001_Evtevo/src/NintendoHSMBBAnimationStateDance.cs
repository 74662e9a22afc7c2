/*
 * Animation state that plays one of several beat-synchronised dance clips. Start sets layer and
 * speed for each clip and subscribes to sequencer beats. Enter picks the clip at DanceIndex, which
 * Nintendo3DsTrigger sets, crossfades to it, stretches its speed so the clip lasts
 * _animationDurationInBeats beats, and starts it at the same beat phase that
 * HSMBBAnimationStateZero has reached. While entered, each beat raises CurrentBeat, which
 * NintentdoTransitionToIdle compares with the clip's StateChangeOnBeat to leave the state.
 */
using UnityEngine;

public class NintendoHSMBBAnimationStateDance : HSMBBAnimationStateBase<NintendoHSMBBAnimationStateDance>
{
	[SerializeField]
    private PlayableAnimationBeatDependent[] _danceAnimations;

    /// <summary>
    /// Clip chosen on the latest Enter; null until the state has been entered once.
    /// </summary>
    private PlayableAnimationBeatDependent _currentAnimation;
    public PlayableAnimationBeatDependent CurrentAnimation
    {
        get { return _currentAnimation; }
    }

    /// <summary>
    /// Beats counted since the latest Enter reset it to zero.
    /// </summary>
    public int CurrentBeat { get; private set; }

    public int DanceIndex;//wird von nintendo3dstrigger gesetzt.
    public bool DoDance;//gesetzt von nintendo3dstrigger.

	/// <summary>
	/// Speed multiplier from Enter; it also turns the start time in seconds into clip time.
	/// </summary>
	private float _timeFactor;


    [SerializeField]
    private bool _syncToBeat = true;
    [SerializeField]
    private float _animationDurationInBeats = 2.0f;
	
    /// <summary>
    /// Offset after the beat. This is mandatoy for a beatindependent animation to negate crossfading time. 
    /// </summary>
    [SerializeField]
    private float _animationStartOffset = 0.4f;

    public override void Start()
    {
        base.Start();

        // OnEnable adds the same handler.
        AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
        
        // Configure all animations
        for (int i = 0; i < _danceAnimations.Length; i++)
        {
            PlayableAnimation anim = _danceAnimations[i];
            // Entries without a clip are skipped here, but Enter still uses their length if
            // DanceIndex selects them.
            if (anim.AnimationClip)
            {
                Singleton<BBAnimationController>.Instance.SetLayer(anim);
                Singleton<BBAnimationController>.Instance.SetSpeed(anim);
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

    protected override void Enter()
    {
        base.Enter();
        CurrentBeat = 0;
        
        // DanceIndex must be inside the array; an index outside it throws
        // IndexOutOfRangeException.
        _currentAnimation = _danceAnimations[DanceIndex];
        
        Singleton<BBAnimationController>.Instance.Crossfade(CurrentAnimation, CrossfadeTime);

        if (_syncToBeat)
        {
            // Example: a 2 s clip with a 0.5 s beat and 2 beats gives 2 / (0.5 × 2) = 2, so the
            // clip plays at double speed and ends after exactly two beats. With _syncToBeat off,
            // _timeFactor keeps its previous value, zero before any synced entry.
            _timeFactor = _currentAnimation.AnimationClip.length / (AudioSequencer.Instance.BeatTime * _animationDurationInBeats);

            _currentAnimation.Speed = _timeFactor;
        }
        
        // Start time is (time since last beat + (Beats % beats per clip) × beat time + offset) ×
        // factor. Example: 0.1 s since beat, Beats 5, 2 beats per clip, 0.5 s beat, 0.4 offset,
        // factor 1 gives (0.1 + 1 × 0.5 + 0.4) × 1 = 1.0 s into the clip.
        Singleton<BBAnimationController>.Instance.SetTime(
            _currentAnimation.Name,
            (HSMBBAnimationStateBase<HSMBBAnimationStateZero>.Instance.TimeSinceLastBeat + HSMBBAnimationStateBase<HSMBBAnimationStateZero>.Instance.Beats % _animationDurationInBeats * AudioSequencer.Instance.BeatTime + _animationStartOffset) * _timeFactor);
    }

    /// <summary>
    /// On every state tick, keeps the animation vehicle moving to the player's current position.
    /// </summary>
    protected override void Execute()
    {
        base.Execute();

        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
    }

    /// <summary>
    /// On leaving, resets the idle state's initial state to the default idle state.
    /// </summary>
    protected override void Exit()
    {
        base.Exit();
        HSMBBAnimationStateBase<HSMBBAnimationStateIdle>.Instance.ResetToInitialState(HSMBBAnimationStateBase<HSMBBAnimationStateIdleDefault>.Instance, true);
    }

    /// <summary>
    /// Beats outside the state are ignored, so CurrentBeat counts only beats after Enter.
    /// </summary>
    public void OnAudioSequencerEvent(int beat)
    {
        if (Entered)
        {
            CurrentBeat++;
        }
    }
}
