/*
 * Crab is a beat-driven creature that hides and later comes back out. When the player touches its
 * trigger in the Beatmobile state, it hides, plays its hide animations and mutes its mechanic
 * track. It then counts beats down and comes back out. _state normally runs Idle → Disapear →
 * Hidden → Emerge → Idle. Rehide is a one-frame detour back into Hidden when it is touched again
 * while hidden. OnAudioBeat drives the beat countdown, while Update runs a seconds timer so the
 * show animation can start before the final beat. Inside a CrabGroup, muting and unmuting are left
 * to the group, and hide effects play through the group's manager.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(SphereCollider))]
public class Crab : CrabCountdownBase, IAudioBeatObserver, IAudioNoteOffsetObserver
{
    [SerializeField]
    private AudioTrack _audioTrackMusic;
    [SerializeField]
    private AudioTrack _audioTrackMechanic;

    [SerializeField]
    private float _offset;
    [SerializeField]
	private float _showAnimOffset;
    [SerializeField]
    private float _showAnimDuration;

    [SerializeField]
	private GameObject _legs;
    [SerializeField]
	private PlayableAnimation[] _legTapAnims;
    [SerializeField]
	private PlayableAnimation _legShowAnim;
    [SerializeField]
	private PlayableAnimation _legHideAnim;
    [SerializeField]
	private PlayableAnimation _legResetAnim;

    [SerializeField]
	private GameObject _cap;
    [SerializeField]
	private PlayableAnimation _capShowAnim;
    [SerializeField]
	private PlayableAnimation _capHideAnim;
    [SerializeField]
	private PlayableAnimation _capTapAnim;
    [SerializeField]
	private PlayableAnimation _capResetAnim;

    [SerializeField]
	private GameObject _rattle;
    [SerializeField]
	private PlayableAnimation _rattleShowAnim;
    [SerializeField]
	private PlayableAnimation _rattleHideAnim;
    [SerializeField]
	private PlayableAnimation _rattleTapAnim;
    [SerializeField]
	private PlayableAnimation _rattleResetAnim;

    [SerializeField]
	private GameObject _onHide;
    [SerializeField]
	private GameObject _onRehide;
    [SerializeField]
	private GameObject _onShow;

    [SerializeField]
    private AudioEffect _hideEffectSoundTrack;

    /// <summary>
    /// Negative means no ReactOnPlayerDistance component is added. Zero adds one with its own
    /// default distance, and a positive value overrides that distance. Whenever the component
    /// exists, tap animations also wait for it to be active.
    /// </summary>
    [SerializeField]
    private float _overrideReactOnPlayerDistance;

    [SerializeField]
    private OnBatmanDash _batmanDashScript;

    /// <summary>
    /// CrabGroup passes this on when this crab completes the group's hiding. The manager can then
    /// make every group ignore rehides until the countdown ends.
    /// </summary>
    [SerializeField]
    private bool _setIgnoreRehide;

    /// <summary>
    /// CrabGroup overwrites this through HideForAtLeastBeats, and DoHide can replace it for the
    /// length of a single call.
    /// </summary>
    private int _hideForAtLeastBeats = 4;
    private int _hideBeatsLeft;
    private bool _ignoreTap;
    private string _lastLegAnim;
    private CrabState _state;
    /// <summary>
    /// Seconds left until the show animation starts. It is counted down only in the Hidden state
    /// and refilled by RecalculateBeatsLeft.
    /// </summary>
    private float _startShowAnimTime;
    public event Action<Crab> Hidden;
    public event Action<Crab> ReHidden;
    public event Action<Crab> Unhidden;
    public event Action<Crab> PlayerNoLongerNear;

    private ReactOnPlayerDistance _reactOnPlayerDistanceComp;
    private bool _ignoreRehide;

    public AudioTrack AudioTrackMechanic { get { return _audioTrackMechanic; } }
    public AudioTrack AudioTrackMusic { get { return _audioTrackMusic; } }
    public CrabGroup Group { get; set; }

    public int HideForAtLeastBeats { set { _hideForAtLeastBeats = value; } }

    /// <summary>
    /// Emerge counts as not hidden, so once a crab's show animation has started,
    /// CrabGroup.AllHidden is false.
    /// </summary>
    public bool IsHidden
    {
        get
        {
            return _state == CrabState.Hidden ||
               _state == CrabState.Disapear ||
               _state == CrabState.Rehide;
        }
    }

    public bool PartOfGroup { get; set; }

    public bool SetIgnoreRehide { get { return _setIgnoreRehide; } }
    public bool IgnoreRehide
    {
        get { return _ignoreRehide; }
        set { _ignoreRehide = value; }
    }

    private string[] _legTapAnimNames;

    public void Start()
    {
        // The names are cached once so PlayTabAnim can pick one by index on every note.
        _legTapAnimNames = new string[_legTapAnims.Length];
        for (int i = 0; i < _legTapAnims.Length; i++)
        {
            PlayableAnimation clip = _legTapAnims[i];
            _legTapAnimNames[i] = clip.Name;
        }

        // Making the collider a trigger lets the player pass through and raise OnTriggerEnter and
        // OnTriggerExit instead of colliding.
        collider.isTrigger = true;

        // Ready all clips for the playing sequence
        InitAnimationState(_legs.animation, _legTapAnims);
        InitAnimationState(_legs.animation, new PlayableAnimation[] { _legHideAnim, _legShowAnim });
        InitAnimationState(_cap.animation, new PlayableAnimation[] { _capTapAnim, _capShowAnim, _capHideAnim });
        InitAnimationState(_rattle.animation, new PlayableAnimation[] { _rattleTapAnim, _rattleShowAnim, _rattleHideAnim });

        gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");

        if (_overrideReactOnPlayerDistance >= 0f)
        {
            _reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
            if (_overrideReactOnPlayerDistance > 0f)
            {
                _reactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
            }
        }

        // The crab starts visible and dashable. Disapear turns dashing off and Emerge turns it
        // back on.
        _batmanDashScript.SetDashable(true);
    }

    /// <summary>
    /// Disapear never lasts past a single ChangeState call, so its case is empty. Hidden runs the
    /// timer and switches to Emerge at zero. Emerge drops back to Hidden when RecalculateBeatsLeft
    /// has refilled the timer, e.g. after a rehide or ForceHide. Rehide lasts exactly one frame.
    /// </summary>
    public void Update()
    {
        switch (_state)
        {
            case CrabState.Idle:
                break;
            case CrabState.Disapear:
                break;
            case CrabState.Hidden:
                _startShowAnimTime -= Time.deltaTime;
                if (_startShowAnimTime <= 0f)
                {
                    ChangeState(CrabState.Emerge);
                }
                break;
            case CrabState.Emerge:
                if (_startShowAnimTime > 0f)
                {
                    ChangeState(CrabState.Hidden);
                }
                break;
            case CrabState.Rehide:
                ChangeState(CrabState.Hidden);
                break;
        }
    }

    private enum CrabState
    {
        Idle,
        Disapear,
        Hidden,
        Emerge,
        Rehide
    }

    /// <summary>
    /// _state is set before the entry actions run, so handlers raised from here, such as
    /// CrabGroup's AllHidden check, already see the new state.
    /// </summary>
    private void ChangeState(CrabState newState, bool playSoundEffect=true)
    {
        _state = newState;
        switch (newState)
        {
            case CrabState.Idle:
                TriggerUtility.Trigger(_onShow, this);
                if (!PartOfGroup)
                {
                    AudioSequencer.Instance.Unmute(this, _audioTrackMechanic.THToSingleArray(), canStartTrack: true);
                }
                if (Unhidden != null)
                {
                    Unhidden(this);
                }
                break;
            case CrabState.Disapear:
                if (Hidden != null) Hidden(this);
                if (playSoundEffect && Group != null)
                {
                    // The effect plays through Group, so a crab outside a CrabGroup hides
                    // silently.
                    Group.Manager.PlayEffect(_hideEffectSoundTrack);
                }

                OnStopMusic();

                TriggerUtility.Trigger(_onHide, this);

                // Entering Hidden straight after the hide animation means the call ends in Hidden,
                // and Update never observes Disapear.
                PlayHideAnim();
                ChangeState(CrabState.Hidden);

                _batmanDashScript.SetDashable(false);

                break;
            case CrabState.Hidden:
                break;
            case CrabState.Emerge:
                PlayShowAnim();
                _batmanDashScript.SetDashable(true);
                break;
            case CrabState.Rehide:
                if(_onRehide != null)
                {
                    TriggerUtility.Trigger(_onRehide, this);
                }
                // The effect plays through Group too, so a crab outside a CrabGroup rehides
                // silently.
                if (Group != null)
                {
                    Group.Manager.PlayEffect(_hideEffectSoundTrack);
                }
                break;
        }
    }

    public void OnEnable()
    {
        // Registration here is paired with removal in OnDisable using the same _offset.
        _audioTrackMechanic.Register(this, _offset);
    }

    public void OnDisable()
    {
        _audioTrackMechanic.Remove(this, _offset);
    }

    private void MuteChanged(bool muted)
    {
        Debug.Log("Mute changed: " + muted);
        if (muted)
        {
            PlayHideAnim();
        }
        else
        {
            PlayShowAnim();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only touches while the player is in the Beatmobile state count. DoTriggerPlayerNear
        // causes the same hide without a collision.
        if (PlayerInteractions.Instance.State != PlayerState.Beatmobile) return;
        DoTriggerPlayerNear();
    }

    public void DoTriggerPlayerNear()
    {
        DoHide();
    }

    public void OnTriggerExit(Collider other)
    {
        if (PlayerInteractions.Instance.State != PlayerState.Beatmobile) return;
        DoTriggerPlayerNoLongerNear();
    }

    public void DoTriggerPlayerNoLongerNear()
    {
    }

    /// <summary>
    /// A hidden crab with IgnoreRehide set ignores the touch. A positive override replaces the hide
    /// length only for this call and is restored at the end. For example, DoHide(8) on an Idle crab
    /// with 4 loads 8 beats and leaves the field at 4.
    /// </summary>
    public void DoHide(int overrideHideForAtLeastBeats = 0, bool playSoundEffect=true)
    {
        if (_state == CrabState.Hidden && IgnoreRehide)
            return;

        int prevHideForAtLeastBeats = _hideForAtLeastBeats;
        if (overrideHideForAtLeastBeats > 0)
        {
            _hideForAtLeastBeats = overrideHideForAtLeastBeats;

        }

        if (_state == CrabState.Hidden)
        {
            // Overrides of 1000 or more skip the reset animation and Rehide, so the crab simply
            // stays Hidden.
            if (overrideHideForAtLeastBeats < 1000)
            {
                PlayResetAnim();
                ChangeState(CrabState.Rehide);
                if (ReHidden != null)
                {
                    ReHidden(this);
                }
            }
        }
        else if (_state == CrabState.Idle)
        {
            // An Idle crab reloads its count first. PlayerNoLongerNear then lets the group restart
            // its other crabs.
            RecalculateBeatsLeft();
            if (PlayerNoLongerNear != null)
            {
                PlayerNoLongerNear(this);
            }
        }

        Hide(playSoundEffect);

        if (overrideHideForAtLeastBeats > 0)
        {
            _hideForAtLeastBeats = prevHideForAtLeastBeats;
        }
    }

    /// <summary>
    /// The crab hides without sound, and the count and timer are reloaded even if Hide returned
    /// early. An emerging crab therefore goes back to Hidden on the next Update when the timer is
    /// positive.
    /// </summary>
    public void ForceHide()
    {
        Hide(false);
        RecalculateBeatsLeft();
    }

    /// <summary>
    /// The state is left unchanged. The next beat reports 0 in OnAudioBeat and turns the crab Idle.
    /// </summary>
    public void ForceShow()
    {
        _hideBeatsLeft = 0;
        PlayShowAnim();
    }

    /// <summary>
    /// Only the beat count changes; the show timer keeps running.
    /// </summary>
    public void OverrideHideBeats(int newValue)
    {
        _hideBeatsLeft = newValue;
    }

    private void Hide(bool playSoundEffect=true)
    {
        // Emerge and Rehide return at once, so a rehide started in DoHide does not replay
        // Disapear, and an emerging crab is neither hidden nor muted here.
        if (_state == CrabState.Emerge || _state == CrabState.Rehide)
        {
            return;
        }

        if (_state != CrabState.Hidden)
        {
            ChangeState(CrabState.Disapear, playSoundEffect);
        }
        else
        {
            ChangeState(CrabState.Hidden);
        }

        // Grouped crabs leave muting to CrabGroup, which mutes once all of its crabs are hidden.
        if (!PartOfGroup)
        {
            AudioSequencer.Instance.Mute(this, _audioTrackMechanic);
        }
    }

    /// <summary>
    /// The countdown event gets the value before it is decremented. With 4 beats it reports 4, 3,
    /// 2, 1, 0, and the crab turns Idle on the fifth beat, the one reporting 0.
    /// </summary>
    public void OnAudioBeat(int beat)
    {
        if (_state == CrabState.Hidden || _state == CrabState.Emerge)
        {
            OnCountdown(_hideBeatsLeft);
            if (_hideBeatsLeft > 0)
            {
                _hideBeatsLeft--;
            }
            else
            {
                ChangeState(CrabState.Idle);
            }
        }
    }

    public void OnAudioNoteOffset(MidiNote note)
    {
        // Taps play only for an Idle crab whose react component, if present, is active. A muted
        // track blocks taps for a lone crab, but for a grouped crab only while the whole group is
        // hidden.
        if ((AudioSequencer.Instance.IsMuted(_audioTrackMechanic) && (!PartOfGroup || Group.AllHidden)) ||
            _state != CrabState.Idle ||
            (_overrideReactOnPlayerDistance >= 0f && !_reactOnPlayerDistanceComp.Active)) return;

        PlayTabAnim();
    }

    private void PlayTabAnim() {
        var newTapAnim = _legTapAnimNames[UnityEngine.Random.Range(0, _legTapAnimNames.Length)];
        // The loop redraws until the name differs from the previous one, unless there is only one.
        // The integer Random.Range excludes its upper bound, so every index can be chosen.
        while (_lastLegAnim == newTapAnim && _legTapAnimNames.Length > 1) {
            newTapAnim = _legTapAnimNames[UnityEngine.Random .Range(0, _legTapAnims.Length)];
        }
        _lastLegAnim = newTapAnim;

        // The legs blend the tap in, while cap and rattle are stopped and restarted from their tap
        // clip.
        _legs.animation.Blend(_lastLegAnim);

        _cap.animation.Stop();
        _cap.animation.Play(_capTapAnim.Name);

        _rattle.animation.Stop();
        _rattle.animation.Play(_rattleTapAnim.Name);
    }

    public void RecalculateBeatsLeft()
    {
        _hideBeatsLeft = _hideForAtLeastBeats;
        // Example: 4 beats × BeatTime 0.5 + offset -0.3 gives 1.7 seconds before the show
        // animation. A negative offset starts the animation earlier.
        _startShowAnimTime = _hideBeatsLeft * AudioSequencer.Instance.BeatTime + _showAnimOffset;
    }

    /// <summary>
    /// Each PlayableAnimation's speed and layer are copied to the matching AnimationState on the
    /// given Animation.
    /// </summary>
    private static void InitAnimationState(Animation animation, params PlayableAnimation[] playableAnimations)
    {
        foreach (var playableAnimation in playableAnimations)
        {
            var legsAnimationState = animation[playableAnimation.Name];

            legsAnimationState.speed = playableAnimation.Speed;
            legsAnimationState.layer = playableAnimation.Layer;

            // A clip with speed -1 plays backwards, so its time is moved to the end to give the
            // reversed playback a starting point.
            if (Math.Abs(legsAnimationState.speed - -1f) < float.Epsilon)
                legsAnimationState.time = legsAnimationState.length;
        }
    }

    private void PlayHideAnim()
    {
        InitAnimationState(_legs.animation, new PlayableAnimation[] { _legHideAnim });
        InitAnimationState(_cap.animation, new PlayableAnimation[] { _capHideAnim });
        InitAnimationState(_rattle.animation, new PlayableAnimation[] { _rattleHideAnim });


        // The hide animation stops each Animation before playing, so the clip restarts from its
        // set time. PlayShowAnim and PlayResetAnim play without stopping.
        _legs.animation.Stop();
        _legs.animation.Play(_legHideAnim.Name);

        _rattle.animation.Stop();
        _rattle.animation.Play(_rattleHideAnim.Name);

        _cap.animation.Stop();
        _cap.animation.Play(_capHideAnim.Name);
    }

    private void PlayShowAnim()
    {
        InitAnimationState(_legs.animation, new PlayableAnimation[] { _legShowAnim });
        InitAnimationState(_cap.animation, new PlayableAnimation[] { _capShowAnim });
        InitAnimationState(_rattle.animation, new PlayableAnimation[] { _rattleShowAnim });


        _legs.animation.Play(_legShowAnim.Name);
        _rattle.animation.Play(_rattleShowAnim.Name);
        _cap.animation.Play(_capShowAnim.Name);
    }

    private void PlayResetAnim()
    {
        InitAnimationState(_legs.animation, new PlayableAnimation[] { _legResetAnim });
        InitAnimationState(_cap.animation, new PlayableAnimation[] { _capResetAnim });
        InitAnimationState(_rattle.animation, new PlayableAnimation[] { _rattleResetAnim });

        _legs.animation.Play(_legResetAnim.Name);
        _rattle.animation.Play(_rattleResetAnim.Name);
        _cap.animation.Play(_capResetAnim.Name);
    }
}
