/*
 * Emits bubbles in one of two modes. In random mode the RandomBubbles coroutine emits on a timer
 * while the player is near. In directed mode a stream emits on even beats, and each bubble follows
 * the emitter's spline. Trigger switches between the modes after clearing live bubbles. Spawned
 * bubbles come from two pools and stay in _bubbles until Remove returns them. Bubbles call back
 * through Remove, BubbleReachedEnd, BeatBuddyWallPop and PlayAudio. Wall streams start and stop
 * with player distance and pre-spawn a row of bubbles along the spline. Start creates the pools
 * and the list that the emit and remove paths use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evtevo;
using MiveRix;
using Evtevo.TriggerSystem;
using UnityEngine;
using Random = UnityEngine.Random;

public class BubbleSource : Evtevo.TriggerSystem.Action, IAudioNoteObserver, IAudioObserver
{
    /// <summary>
    /// Raised by BubbleReachedEnd, which DirectedBubble.SplineEnd calls when a bubble reaches the
    /// spline end and the socket condition holds.
    /// </summary>
    public event System.Action OnBubbleReachedEnd;

    [SerializeField]
    private RandomBubbleEmitter _randomBubbleEmitter;

    [SerializeField]
    protected DirectedBubbleEmitter _directedBubbleEmitter;

    [SerializeField]
    protected GameObject _onStreamBroken;

    [SerializeField]
    private AudioTrack _track;
    [SerializeField]
    private AudioEffect _countdownTrack;

    [SerializeField]
    private bool _autoPlay;

    [SerializeField]
    private DangerousBubbleInterval _eachDangerousPowerBubble;
    [SerializeField]
    private StreamTypes _streamType;
    [SerializeField]
    private GameObject _onJumpThrough;
    [SerializeField]
    private float _overrideReactOnPlayerDistance;

    [SerializeField]
    private AudioEffect _popEffect;

    [SerializeField]
    private bool _allowEmptyPlug;

    [SerializeField]
    private GameObject _onEmitBubble;

    [SerializeField]
    private bool _closeImmediatelyOnSwitchToRandom;

    private ReactOnPlayerDistance _reactOnPlayerDistanceComp;
    private AudioTrigger3D _audioTrigger;
    private bool _blockWallBBPopSound;
    private List<Bubble> _bubbles;
    /// <summary>
    /// Set to SnareBeatsToLive when directed mode is triggered. Each emitting beat post-decrements
    /// it and plays _countdownTrack while the old value was positive, so 4 gives four plays (4, 3,
    /// 2, 1) and then silence.
    /// </summary>
    private int _countdown;
    private BubbleEmitter _currentBubbleEmitter;
    // Dangerous power bubble related
    private int _dangerousBubbleAfterInt;
    private int _dangerousBubbleCounter;

    /// <summary>
    /// For wall streams, the next emitting beat pre-spawns a row instead of emitting; it is set
    /// back to true whenever the player re-enters range.
    /// </summary>
    private bool _firstRun = true;
    private float _maxVolume;

    private float _reachEndTime;
    /// <summary>
    /// Remaining lifetimes of bubbles destroyed before reaching the end. FixedUpdate counts each
    /// down and, when one runs out, closes the stream-broken target and silences the audio.
    /// </summary>
    private List<float> _destroyedBubbleTimes = new List<float>();

    [SerializeField]
    [InspectorReadOnly]
    private bool _stream;

    private SnarePlug _targetPlug;

    private Pool<Bubble> _randomBubblePool;
    private Pool<Bubble> _directedBubblePool;
    /// <summary>
    /// Height offset given to each new bubble; it steps by 0.001 so successive bubbles get distinct
    /// heights.
    /// </summary>
    private Vector3 _bubbleOffset;
    /// <summary>
    /// Box around the spline control points, built by CreateBB; its center places the distance
    /// trigger and its size widens the trigger range.
    /// </summary>
    private Bounds _bounds;
    /// <summary>
    /// Only updated for non-wall streams; gates emission in RandomBubbles.
    /// </summary>
    private bool _playerNear;

    public StreamTypes StreamType { get { return _streamType; }}
    public GameObject OnStreamBroken { get { return _onStreamBroken; } set { _onStreamBroken = value; } }
    public DirectedBubbleEmitter DirectedBubbleEmitter { get { return _directedBubbleEmitter; } }
    public SnareSocket Socket { get; set; }
    public bool AllowEmptyPlug { get { return _allowEmptyPlug; } }
    public bool RandomBubbleMode { get { return _currentBubbleEmitter == _randomBubbleEmitter; } }

    public void Start()
    {
        _dangerousBubbleAfterInt = (int) _eachDangerousPowerBubble;
        _audioTrigger = gameObject.GetComponentInChildren<AudioTrigger3D>();
        _bubbles = new List<Bubble>();

        // Create object pools for bubbles
        if (StreamType == StreamTypes.Normal)
        {
            // Only Normal streams get a random pool, and they start with their audio held at zero
            // volume.
            _randomBubblePool = new Pool<Bubble>(_randomBubbleEmitter.Bubble, 2, Singleton<InstantiateManager>.Instance.GetContainer("Bubbles"));
            _audioTrigger.OverrideVolume = 0.0f;
        }

        // Pre-sized to SnareBeatsToLive + 1. For example, 4 gives 5 bubbles: one per emitting beat
        // across a bubble's life, plus one.
        _directedBubblePool = new Pool<Bubble>(_directedBubbleEmitter.Bubble, _directedBubbleEmitter.SnareBeatsToLive + 1, Singleton<InstantiateManager>.Instance.GetContainer("Bubbles"));

        // Set the initial mode
        if (StreamType == StreamTypes.Normal && !_autoPlay)
        {
            _currentBubbleEmitter = _randomBubbleEmitter;
            StartCoroutine("RandomBubbles");
        }
        else
        {
            _currentBubbleEmitter = _directedBubbleEmitter;
            _stream = true;
        }

        // Wall streams start with the stream off; entering the distance trigger turns it on, and
        // leaving clears all bubbles. Other types only record whether the player is near.
        if (StreamType == StreamTypes.Wall)
        {
            CreateBB();
            _stream = false;
            _reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
            _reactOnPlayerDistanceComp.SetPosition(_bounds.center);
            _reactOnPlayerDistanceComp.TriggerEnter += ReactOnPlayerDistanceCompOnTriggerEnter;
            _reactOnPlayerDistanceComp.TriggerExit += ReactOnPlayerDistanceCompOnTriggerExit;
            // Widens the react distance by the bounds' half-diagonal so the trigger covers the
            // spline measured from its center.
            this.DelayExec(0.0f, () => _reactOnPlayerDistanceComp.OverrideReactDistance(_reactOnPlayerDistanceComp.Distance + _bounds.extents.magnitude));
        }
        else
        {
            CreateBB();
            _reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
            _reactOnPlayerDistanceComp.SetPosition(_bounds.center);
            _reactOnPlayerDistanceComp.TriggerEnter += delegate(Collider o) { _playerNear = true; };
            _reactOnPlayerDistanceComp.TriggerExit += delegate(Collider o) { _playerNear = false; };
            this.DelayExec(0.0f, () => _reactOnPlayerDistanceComp.OverrideReactDistance(_reactOnPlayerDistanceComp.Distance + _bounds.extents.magnitude));
        }

        EmitParticlesStatic emitter = GetComponentInChildren<EmitParticlesStatic>();
        if (emitter != null)
        {
            Transform t = emitter.transform;
            // Aims the child particle emitter at the second spline point, then turns it 90 degrees
            // about y; this needs at least two spline points.
            t.LookAt(_directedBubbleEmitter.SplinePath.Points[1].transform.position);
            t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y - 90, t.eulerAngles.z);
        }
    }

    

    private void CreateBB()
    {
        // Starts a zero-size box at the first point and grows it to include every other point; the
        // spline needs at least one point.
        BezierTriple bezierTriple = _directedBubbleEmitter.SplinePath.Points[0];
        _bounds = new Bounds(bezierTriple.Pos, Vector3.zero);
        for (int i = 1; i < _directedBubbleEmitter.SplinePath.Points.Count; i++)
        {
            var point = _directedBubbleEmitter.SplinePath.Points[i];
            _bounds.Encapsulate(point.Pos);
        }
    }

    private void FixedUpdate()
    {
        // Each entry is a countdown in seconds. When it reaches zero, the close signal fires and
        // the entry is removed; i-- keeps the next entry from being skipped. For example, 0.3 with
        // a 0.02 step expires on the 15th step.
        for (int i = 0; i < _destroyedBubbleTimes.Count; i++)
        {
            var time = _destroyedBubbleTimes[i];
            time -= Time.deltaTime;
            if (time <= 0)
            {
                TriggerUtility.Trigger(_onStreamBroken, this, new OpenCloseData(OpenCloseState.Close));
                _audioTrigger.OverrideVolume = 0.0f;
                _destroyedBubbleTimes.RemoveAt(i--);
            }
            else
            {
                _destroyedBubbleTimes[i] = time;
            }
        }
    }

    public void OnEnable()
    {
        AudioSequencer.AddBeatEvent(OnBeat);
        _track.AddMuteEvent(MuteChanged);

        // The RandomBubbles loop exits when the component is disabled, so enabling it again in
        // random mode restarts it.
        if (_currentBubbleEmitter == _randomBubbleEmitter)
        {
            StartCoroutine("RandomBubbles");
        }
    }

    private void MuteChanged(bool muted)
    {
        // Muting the track clears every bubble, closes the stream-broken target and silences this
        // source.
        if (muted)
        {
            DestroyAllBubbles();
            StreamInterrupted();
            _audioTrigger.OverrideVolume = 0.0f;
        }
    }

    public void OnDisable()
    {
        AudioSequencer.RemoveBeatEvent(OnBeat);
        _track.RemoveMuteEvent(MuteChanged);
        DestroyAllBubbles();
        StreamInterrupted();
    }

    public void PlayAudio()
    {
        // Clears the zero-volume override set by Start, Remove, FixedUpdate and MuteChanged;
        // DirectedBubble calls this on the beat its snare count reaches its lifetime.
        _audioTrigger.OverrideVolume = null;
        
    }

    public void PlayAudio(AudioEffect sound)
    {
        AudioSequencer.Instance.PlayEffect(sound, _audioTrigger.Volume);
    }

    public void Remove(Bubble bubble, float timeToLiveLeft = 0)
    {
        // Untracked bubbles are ignored, so a second Remove for the same bubble does nothing.
        if (!_bubbles.Remove(bubble))
            return;

        if (bubble is DirectedBubble)
        {
            _directedBubblePool.Despawn(bubble, 0.1f);
        }
        else
        {
            _randomBubblePool.Despawn(bubble, 0.1f);
        }

        // The 0.1 s despawn delay is taken off the remaining life. For example, 0.5 queues a 0.4 s
        // countdown to the close signal, while 0.05 silences the audio at once. A value of 0, as
        // sent at the spline end, does neither.
        if (timeToLiveLeft > 0)
        {
            timeToLiveLeft -= 0.1f;
            if (timeToLiveLeft > 0)
            {
                _destroyedBubbleTimes.Add(timeToLiveLeft);
            }
            else
            {
                _audioTrigger.OverrideVolume = 0.0f;
            }
        }
    }

    private void OnDestroy()
    {
        if (_randomBubblePool != null)
        {
            _randomBubblePool.Destroy();
        }
        if (_directedBubblePool != null)
        {
            _directedBubblePool.Destroy();
        }
    }

    /// <summary>
    /// Clears live bubbles and stops the random loop. Without SnareStreamData it toggles (random
    /// becomes directed, directed becomes random); with it, the data's flag decides.
    /// </summary>
    public override void Trigger(EventData data)
    {
        DestroyAllBubbles();
        var snareStreamData = data as SnareStreamData;
        var activateDirectedMode = _currentBubbleEmitter == _randomBubbleEmitter;

        StopCoroutine("RandomBubbles");
        if (snareStreamData != null)
        {
            activateDirectedMode = snareStreamData.ActivateDirectedMode;
        }

        if (activateDirectedMode)
        {
            _currentBubbleEmitter = _directedBubbleEmitter;
            _stream = true;
            _countdown = _directedBubbleEmitter.SnareBeatsToLive;

            if (StreamType == StreamTypes.Wall)
            {
                // Wall streams pre-spawn their row right away rather than waiting for the first
                // beat.
                PreSpawnWallBubbles();
            }
        }
        else
        {
            StreamInterrupted();
            _stream = false;
            _currentBubbleEmitter = _randomBubbleEmitter;
            StartCoroutine("RandomBubbles");
        }
    }

    public void BubbleReachedEnd()
    {
        if (OnBubbleReachedEnd != null)
            OnBubbleReachedEnd();
    }

    public void BeatBuddyWallPop(AudioEffect wallBbJumpThroughTrack, float destructableTimespan)
    {
        // Only wall streams react, and each pop blocks further pops for destructableTimespan
        // seconds.
        if (_blockWallBBPopSound || StreamType != StreamTypes.Wall)
        {
            return;
        }
        _blockWallBBPopSound = true;
        PlayAudio(wallBbJumpThroughTrack);
        this.DelayExec(destructableTimespan, () => _blockWallBBPopSound = false);
        TriggerUtility.Trigger(_onJumpThrough, this);
    }

    public void OnAudioBeat(int beat)
    {
        // Emits on even beats while streaming, pre-spawning the wall row on the first such beat,
        // and runs the same countdown as OnAudioNote.
        if (_stream && beat % 2 == 0)
        {
            if (_firstRun && StreamType == StreamTypes.Wall)
            {
                _firstRun = false;
                PreSpawnWallBubbles();
            }


            EmitBubble();

            if (_countdown-- > 0)
            {
                PlayAudio(_countdownTrack);
            }
        }
    }

    private void ReactOnPlayerDistanceCompOnTriggerExit(Collider collider)
    {
        _stream = false;
        DestroyAllBubbles();
    }

    private void ReactOnPlayerDistanceCompOnTriggerEnter(Collider collider)
    {
        _stream = true;
        _firstRun = true;
    }

    public void DestroyAllBubbles()
    {
        // Reads index 0 on each pass, relying on ForceDestruction to take that bubble out of
        // _bubbles (DirectedBubble does this through RemoveBubble and Remove). The count is
        // captured first. Pending countdowns are then dropped so no delayed close fires.
        int count = _bubbles.Count;
        for (int i = 0; i < count; i++)
        {
            _bubbles[0].ForceDestruction(Bubble.DestroyReason.OtherSilent);
        }
        _destroyedBubbleTimes.Clear();
    }

    public void PreSpawnWallBubbles()
    {
        // Spawns SnareBeatsToLive bubbles, each starting one emit interval (two beats) further
        // along. For example, count 4 with BeatTime 0.5 gives start times 0, 1, 2 and 3 s and y
        // offsets 0.004 down to 0.001; afterwards the offset becomes 0.005, so new bubbles sit
        // above the row.
        int count = _directedBubbleEmitter.SnareBeatsToLive;
        float beatTime = AudioSequencer.Instance.BeatTime * 2;
        float startTime = 0;
        _bubbleOffset.y = 0.001f * count;
        for (int i = 0; i < count; i++)
        {
            // The cast relies on _stream being true here, so CreateBubble draws from the directed
            // pool.
            var bubble = CreateBubble() as DirectedBubble;
            bubble.SetStartPositionByTime(startTime);
            bubble.Initialise(_currentBubbleEmitter, this, StreamType, _track, _bubbleOffset);
            startTime += beatTime;
            _bubbleOffset.y -= 0.001f;
        }
        _bubbleOffset.y = 0.001f * (count + 1);
    }

    private void EmitBubble()
    {
        var bubble = CreateBubble();
        var directedBubble = bubble as DirectedBubble;
        if (directedBubble != null)
        {
            directedBubble.Initialise(_currentBubbleEmitter, this, StreamType, _track, _bubbleOffset);
            if (_dangerousBubbleAfterInt > 0)
            {
                // Counts directed bubbles from 1 up to the interval and then wraps to 0; with Two
                // the counter reads 1, 0, 1, 0.
                _dangerousBubbleCounter++;

                if (_dangerousBubbleCounter == _dangerousBubbleAfterInt)
                {
                    _dangerousBubbleCounter = 0;
                }
            }
        }
        else
        {
            bubble.Initialise(_currentBubbleEmitter, this, _bubbleOffset);
        }

        
        // Grows 0.001 per bubble and wraps to 0 at 0.1, giving about 100 distinct heights before
        // they repeat.
        _bubbleOffset.y += 0.001f;
        if (_bubbleOffset.y >= 0.1f)
        {
            _bubbleOffset.y = 0.0f;
        }
        TriggerUtility.Trigger(_onEmitBubble, this);
    }

    private Bubble CreateBubble()
    {
        Bubble bubble;
        // The pool is chosen by _stream, not by which emitter is current.
        if (_stream)
        {
            bubble = _directedBubblePool.Spawn(transform.position, _currentBubbleEmitter.Bubble.transform.rotation);
        }
        else
        {
            bubble = _randomBubblePool.Spawn(transform.position, _currentBubbleEmitter.Bubble.transform.rotation);
        }

        bubble.transform.parent = transform;
        _bubbles.Add(bubble);
        return bubble;
    }

    public void StreamInterrupted()
    {
        TriggerUtility.Trigger(_onStreamBroken, this, new OpenCloseData(OpenCloseState.Close));
    }

    private IEnumerator RandomBubbles()
    {
        // Ends once the stream starts or the component is disabled; each pass emits only if the
        // player is near, then waits EmittRate seconds.
        while (!_stream && enabled)
        {
            if (_playerNear)
            {
                EmitBubble();
            }
            yield return new WaitForSeconds(_randomBubbleEmitter.EmittRate);
        }
    }

    private void OnBeat(int beat)
    {
        // Registered in OnEnable; on even beats it forwards to OnAudioNote with no note.
        if (beat % 2 == 0)
        {
            OnAudioNote(null);
        }
    }

    public void OnAudioNote(MidiNote note)
    {
        if (_stream && !_track.IsMuted)
        {
            // On a wall stream's first run the row is pre-spawned in place of a normal emission.
            if (_firstRun && StreamType == StreamTypes.Wall)
            {
                _firstRun = false;
                PreSpawnWallBubbles();
            }
            else
            {
                this.DelayExec(0.01f, () =>
                {
                    // Re-checks _stream and this after the 0.01 s delay, since the stream may have
                    // stopped or the object been destroyed in between.
                    if (_stream && this != null)
                    {
                        EmitBubble();
                    }
                });
            }
            if (_countdown-- > 0)
            {
                PlayAudio(_countdownTrack);
            }
        }
    }

    /// <summary>
    /// Each value is the bubble interval itself, and Start reads it as an int.
    /// </summary>
    private enum DangerousBubbleInterval
    {
        None = 0,
        Two = 2,
        Four = 4,
    }
}
