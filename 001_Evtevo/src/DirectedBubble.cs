/*
 * A pooled bubble that moves along the emitter's spline at a constant speed, covering the whole
 * path in SnareBeatsToLive snare beats, and reports back to its BubbleSource. Initialise must run
 * after each spawn: it registers with the audio track, resets the spline mover, computes the
 * speed, and can start part way along if SetStartPositionByTime was called. Wall-stream bubbles
 * become destructible for a while on note offsets and push the player sideways when bounced off.
 * At the spline end they notify the source and destroy themselves; early removal passes the
 * remaining life to the source so it can time the stream-broken signal.
 */
using System.Collections.Generic;
using Evtevo;
using MiveRix;
using UnityEngine;

public class DirectedBubble : Bubble, IAudioBeatObserver, IAudioNoteObserver,IAudioNoteOffsetObserver, IAudioObserver, IPoolable
{
    /// <summary>
    /// Divisor for counting snare beats; 2 counts every even beat.
    /// </summary>
    [SerializeField] private int _onWhichBeat = 2;
    [SerializeField] private float _offset = -0.1f;

    [SerializeField]
    private GameObject _onBecameDestructable;
    [SerializeField]
    private GameObject _onBecameInDestructable;
    [SerializeField]
    private float _destructableTimespan;
    [SerializeField]
    private AudioEffect _wallBBJumpThroughTrack;

    private AudioTrack _track;
    [SerializeField]
    private SplineMover _splineMover;
    [SerializeField]
    private GameObject _onWallBounceOff;

    /// <summary>
    /// Snare beats counted so far, seeded by Initialise from the start time so pre-spawned bubbles
    /// count from where they begin.
    /// </summary>
    private int _curSnareBeat;
    private int _destroyOnSnareBeat;
    private DirectedBubbleEmitter _emitter;
    private float _startPositionByTime;
    private StreamTypes _streamType;
    /// <summary>
    /// Remaining life in seconds, counted down in Update; RemoveBubble passes it to Source.Remove
    /// when the bubble dies early.
    /// </summary>
    private float _totalTime;
    private float _speed;
    private bool _ignoreFirstAudioBeat;
    /// <summary>
    /// Lets Initialise skip registering when OnEnable already registered with a track kept from an
    /// earlier use.
    /// </summary>
    private bool _registered;

    public void OnEnable()
    {
        if (_track != null)
        {
            _track.Register(this, _offset);
            _registered = true;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!SetForDestruction)
        {
            _splineMover.UpdatePosNormalizedTotal(Time.deltaTime * _speed);
            _totalTime -= Time.deltaTime;
        }
    }

    public void OnDisable()
    {
        if (_track != null)
        {
            _track.Remove(this, _offset);
            _registered = false;
        }
        // Reset so a pooled bubble starts at the spline start unless SetStartPositionByTime is
        // called again.
        _startPositionByTime = 0;
    }

    private void OnDestroy()
    {
        if (_track != null)
        {
            _track.Remove(this, _offset);
            _registered = false;
        }
    }

    public void Initialise(BubbleEmitter newEmitter, BubbleSource newSource, StreamTypes streamType, AudioTrack mechanicTrack, Vector3 offset)
    {
        _track = mechanicTrack;
        if (!_registered)
        {
            _track.Register(this, _offset);
        }
        Initialise(newEmitter, newSource, offset);
        _streamType = streamType;
        IsDestroyable = true;

        _emitter = BaseEmitter as DirectedBubbleEmitter;
        _destroyOnSnareBeat = _emitter.SnareBeatsToLive;

        _totalTime = _emitter.GetBubbleDuration();
        _splineMover.SplineToMoveAlong = _emitter.SplinePath;
        // Removing the handler before adding it keeps a reused bubble from subscribing SplineEnd
        // twice.
        _splineMover.OnSplineEnd -= SplineEnd;
        _splineMover.SetPosNormalizedTotal(0);
        _splineMover.OnSplineEnd += SplineEnd;
        // For example, a spline 20 long and a 4 s lifetime give a speed of 5 per second.
        _speed = _splineMover.SplineToMoveAlong.TotalLength/_totalTime;
        if (_startPositionByTime > 0)
        {
            // Converts the start time into a fraction of the lifetime; 1 s into a 4 s life gives
            // 0.25.
            _splineMover.SetPosNormalizedTotal(_startPositionByTime/_totalTime);
        }

        Dangerous = true;
        SetForDestruction = false;

        var beatTime = AudioSequencer.Instance.BeatTime *2;
        // For example, a start time of 2 s with a 1 s interval (BeatTime 0.5 doubled) gives snare
        // beat 2.
        _curSnareBeat = (int) (_startPositionByTime / beatTime);

        if (_streamType == StreamTypes.Wall)
        {
            StartTemporaryDestructableAnimation();
        }
    }

    public void SetStartPositionByTime(float time)
    {
        _startPositionByTime = time;
    }

    /// <summary>
    /// Samples a point slightly ahead on the spline by moving the mover forward and back, then
    /// takes the two sideways directions (plus and minus 90 degrees about up) of the bubble's
    /// heading. It pushes toward whichever side point lies closer to the given position.
    /// </summary>
    protected override bool GetPushForceDirection(Vector3 beatBuddyPosition, out Vector3 pushDirection)
    {
        var playerPosition = transform.position;
        var currentPosition = _splineMover.GetPosNormalizedTotal();
        _splineMover.SetPosNormalizedTotal(currentPosition+ 0.01F);
        var aheadPosition = transform.position;
        _splineMover.SetPosNormalizedTotal(currentPosition);

        var bubbleDirection = (aheadPosition - playerPosition).normalized;
        var up = Quaternion.AngleAxis(90, Vector3.up) * bubbleDirection;
        var down = Quaternion.AngleAxis(-90, Vector3.up) * bubbleDirection;

        pushDirection = Vector3.Distance(beatBuddyPosition, transform.position + up) <
                        Vector3.Distance(beatBuddyPosition, transform.position + down)
            ? up
            : down;

        return true;
    }
    protected override void BounceOff(Vector3 pushDirection)
    {
        // Places the bounce effect at the player's position before triggering it.
        _onWallBounceOff.transform.position = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
        TriggerUtility.Trigger(_onWallBounceOff,this);
        // In Beatbuddy state the push goes through the collision system; otherwise the current
        // movement is cancelled, drag is reset and an external jump plus a drag force is applied.
        if (PlayerInteractions.Instance.State == PlayerState.Beatbuddy)
        {
            CollisionDetectionBB.Instance.TriggerCollisionExternal(pushDirection);
        }
        else
        {
            HSMBMTCancelMovementToIdle.Cancel = true;
            Singleton<ForceManager>.Instance.RemoveDragForces();
            PlayerInteractions.Instance.SetExternalJumpVelocity(pushDirection, JumpToVelocity);
            PlayerInteractions.Instance.AddDragForce(gameObject, DragForce);
        }
    }

    protected override void CollidedWithBeatBuddy()
    {
        Source.BeatBuddyWallPop(_wallBBJumpThroughTrack, _destructableTimespan);
    }

    protected override void RemoveBubble(DestroyReason reason)
    {
        // Reaching the spline end passes 0, so the source starts no stream-broken countdown; any
        // other reason passes the remaining life.
        if (reason == DestroyReason.SplineEnd)
        {
            Source.Remove(this, 0);
        }
        else
        {
            Source.Remove(this, _totalTime);
        }

        _track.Remove(this, _offset);
    }

    private void MakeTemporaryDestructable()
    {
        IsDestroyable = true;
        this.DelayExec(_destructableTimespan, () => IsDestroyable = false);
    }

    private void StartTemporaryDestructableAnimation()
    {
        TriggerUtility.Trigger(_onBecameDestructable,this);
        this.DelayExec(_destructableTimespan, () => TriggerUtility.Trigger(_onBecameInDestructable, this));
    }

    private void SplineEnd()
    {
        if (!SetForDestruction)
        {
            // The end counts only if there is no socket, a plug is inserted, or empty plugs are
            // allowed; the bubble is destroyed either way.
            if (Source.Socket == null || Source.Socket.PlugInserted || Source.AllowEmptyPlug )
            {
                Source.BubbleReachedEnd();
                TriggerUtility.Trigger(_emitter.OnSplineEnd, this, new OpenCloseData(OpenCloseState.Open));
            }
        }
        ForceDestruction(DestroyReason.SplineEnd);
    }

    public void OnAudioBeat(int beat)
    {
        if (!gameObject.activeSelf)
            return;

        if (beat % _onWhichBeat == 0)
        {
            // On the beat the count reaches the lifetime, the source's volume override is lifted;
            // with SnareBeatsToLive 4 and a start at 0, this is the fourth counted beat.
            if (++_curSnareBeat == _destroyOnSnareBeat)
            {
                Source.PlayAudio();
            }
        }
    }

    public void OnAudioNote(MidiNote note)
    {
        if (_streamType == StreamTypes.Wall)
        {
            StartTemporaryDestructableAnimation();
        }
    }

    public void OnAudioNoteOffset(MidiNote note)
    {
        if ( _streamType == StreamTypes.Wall)
        {
            MakeTemporaryDestructable();
        }
    }

    /// <summary>
    /// Pool hooks: the spline mover runs only while the bubble is spawned.
    /// </summary>
    public void Spawn()
    {
        _splineMover.enabled = true;
    }

    public void Despawn()
    {
        _splineMover.enabled = false;
    }
}
