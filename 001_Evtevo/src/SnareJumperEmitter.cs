/*
 * Spawns pooled jumpers at the first point of a spline and moves them in step with an audio track.
 * Start builds the pools, pre-places a row of jumpers along the spline and measures the spline's
 * bounding box. After that, every even beat emits one new jumper (unless the gap pattern skips it)
 * and makes every live jumper jump, and note-offset callbacks are passed on to each jumper. The
 * gap counters are shared by PreSpawn and OnAudioBeat. Shielded jumpers replace normal ones with a
 * chance that grows after each normal spawn, and jumpers report their end or death back here so
 * they go back to their pool.
 */
using System.Collections.Generic;
using Evtevo;
using UnityEngine;

public class SnareJumperEmitter : MonoBehaviour, IAudioBeatObserver, IAudioNoteOffsetObserver, IAudioObserver
{
    [SerializeField]
    private AudioTrack _track;

    [SerializeField]
    private BezierCurve _spline;

    [SerializeField]
    private SnareJumper _snareJumper;

    [SerializeField]
    private SnareJumper _shieldedSnareJumper;

    [SerializeField]
    private int _totalJumps;

    [SerializeField]
    private bool _omitJumpers;

    [SerializeField]
    private int _gapSize;

    [SerializeField]
    private JumperCount _startGapOn;

    /// <summary>
    /// This is both the starting chance and the increase per normal jumper, in percent. With 20,
    /// the chance across emits in a row runs 20, 40, 60, 80, 100, so if four normal jumpers come in
    /// a row, the fifth emit is always shielded.
    /// </summary>
    [SerializeField]
    private int _schieldedSnareJumperPercentageIncreasePerNormalJumper = 20;

    /// <summary>
    /// Only the sign is read here. A negative value adds no distance component, so beats and note
    /// offsets are always handled. Zero or more adds a ReactOnPlayerDistance whose range Start
    /// derives from the spline bounds.
    /// </summary>
    [SerializeField]
    [InspectorComment("Set to -1 for 'always enabled'")]
    private float _overrideReactOnPlayerDistance;

    [SerializeField]
    private float _offset;

    [SerializeField]
    private float _yOffset;

    /// <summary>
    /// _gapCount and _snareJumperCount keep their values across PreSpawn and OnAudioBeat, so the
    /// gap pattern carries on from the pre-placed row into live emission.
    /// </summary>
    private int _gapCount;
    private List<SnareJumper> _snareJumpers = new List<SnareJumper>();
    private List<SnareJumper> _snareJumpersShielded = new List<SnareJumper>();
    /// <summary>
    /// This is the current chance, in percent, that the next Emit uses the shielded pool. It is
    /// compared against a roll from 1 to 100 inclusive.
    /// </summary>
    private int _shieldedSpwanPercentage;
    private int _snareJumperCount;
    private Pool<SnareJumper> _poolNormal;
    private Pool<SnareJumper> _poolShielded;

    private ReactOnPlayerDistance _reactOnPlayerDistanceComp;
    private Bounds _bounds;

    /// <summary>
    /// A reused snapshot buffer for OnAudioBeat, so that no list is allocated per beat.
    /// </summary>
    private List<SnareJumper> _snareJumperTempList = new List<SnareJumper>();

    public void Start()
    {
        _shieldedSpwanPercentage = _schieldedSnareJumperPercentageIncreasePerNormalJumper;
        // With _omitJumpers set, the pools shrink by one gap; for example, 10 jumps and a gap size
        // of 2 give pools of 8.
        int poolAmount = _totalJumps - (_omitJumpers ? _gapSize : 0);
        _poolNormal = new Pool<SnareJumper>(_snareJumper, poolAmount, InstantiateManager.Instance.GetContainer("SnareJumpers"));

        if(_shieldedSnareJumper != null)
        {
            _poolShielded = new Pool<SnareJumper>(_shieldedSnareJumper, poolAmount, InstantiateManager.Instance.GetContainer("SnareJumpers"));
        }

        PreSpawn();

        CreateBB();

        // CreateBB must run before this because the component is centred on the bounds. The react
        // distance is widened by the box's half-diagonal, so the whole spline counts as near
        // rather than only its centre.
        if(_overrideReactOnPlayerDistance >= 0)
        {
            _reactOnPlayerDistanceComp = gameObject.AddComponent<ReactOnPlayerDistance>();
            _reactOnPlayerDistanceComp.TriggerEnter += ReactOnPlayerDistanceCompOnTriggerEnter;
            _reactOnPlayerDistanceComp.TriggerExit += ReactOnPlayerDistanceCompOnTriggerExit;

            _reactOnPlayerDistanceComp.SetPosition(_bounds.center);

            this.DelayExec(0, () =>
            {
                _reactOnPlayerDistanceComp.OverrideReactDistance(_reactOnPlayerDistanceComp.Distance + _bounds.extents.magnitude);
            });
        }
    }

    /// <summary>
    /// Leaving the range only hides jumpers. They stay in the list and in their pool, and the
    /// Active gate in OnAudioBeat and OnAudioNoteOffset decides whether they keep getting beats.
    /// </summary>
    private void ReactOnPlayerDistanceCompOnTriggerExit(Collider collider)
    {
        foreach(var snareJumper in _snareJumpers)
        {
            snareJumper.gameObject.SetActive(false);
        }
    }

    private void ReactOnPlayerDistanceCompOnTriggerEnter(Collider collider)
    {
        foreach(var snareJumper in _snareJumpers)
        {
            snareJumper.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Builds an axis-aligned box around the spline's control points, not the curve between them.
    /// It starts as a zero-size box at point 0, so the spline needs at least one point.
    /// </summary>
    private void CreateBB()
    {
        var first = _spline.Points[0];
        _bounds = new Bounds(first.Pos, Vector3.zero);
        for(int i = 1; i < _spline.Points.Count; i++)
        {
            var point = _spline.Points[i];
            _bounds.Encapsulate(point.Pos);
        }
    }

    /// <summary>
    /// Start runs after the first OnEnable and does the first PreSpawn. Only later re-enables
    /// pre-place jumpers here, refilling what OnDisable returned to the pools.
    /// </summary>
    public void OnEnable()
    {
        _track.Register(this, _offset);

        if(!this.FirstTimeOnEnableCall())
        {
            PreSpawn();
        }
    }

    /// <summary>
    /// Removing index 0 over and over ends because RemoveSnareJumper takes each owned jumper out of
    /// the list.
    /// </summary>
    public void OnDisable()
    {
        _track.Remove(this, _offset);

        while(_snareJumpers.Count > 0)
        {
            RemoveSnareJumper(_snareJumpers[0]);
        }
    }

    /// <summary>
    /// Jumpers this emitter doesn't own are ignored, so a jumper that reports both end and death is
    /// despawned only once. A destroyed jumper is still dropped from both lists but is not
    /// despawned. Membership in the shielded list decides which pool gets it back.
    /// </summary>
    private void RemoveSnareJumper(SnareJumper snareJumper)
    {
        if(!_snareJumpers.Contains(snareJumper))
        {
            return;
        }

        _snareJumpers.Remove(snareJumper);
        var isShielded = _snareJumpersShielded.Contains(snareJumper);
        _snareJumpersShielded.Remove(snareJumper);
        if(snareJumper == null)
        {
            return;
        }

        if(isShielded)
        {
            _poolShielded.Despawn(snareJumper);
        }
        else
        {
            _poolNormal.Despawn(snareJumper);
        }
    }

    /// <summary>
    /// This is skipped while distance reaction is on and the component is inactive. Otherwise each
    /// live jumper's OnNoteOffset object is triggered with this emitter as the sender.
    /// </summary>
    public void OnAudioNoteOffset(MidiNote note)
    {
        if(_overrideReactOnPlayerDistance >= 0 && !_reactOnPlayerDistanceComp.Active)
        {
            return;
        }

        foreach(SnareJumper sj in _snareJumpers)
        {
            sj.OnNoteOffset.Trigger(this);
        }
    }

    /// <summary>
    /// Destroys the GameObjects of jumpers that are still out, then the pools.
    /// </summary>
    public void OnDestroy()
    {
        foreach(var snareJumper in _snareJumpers)
        {
            if(snareJumper != null && snareJumper.gameObject != null)
            {
                Destroy(snareJumper.gameObject);
            }
        }

        _poolNormal.Destroy();
        if(_poolShielded != null)
            _poolShielded.Destroy();
    }

    /// <summary>
    /// Random.Range with ints leaves out the upper bound, so the roll is 1 to 100 and a chance of
    /// 100 or more always succeeds. Each jumper starts at spline point 0 with its prefab's rotation
    /// and is initialised with the current beat time and the total jump count.
    /// </summary>
    private SnareJumper Emit()
    {
        SnareJumper snareJumper = null;
        if(_poolShielded != null && Random.Range(1, 101) <= _shieldedSpwanPercentage)
        {
            snareJumper = _poolShielded.Spawn(_spline.Points[0].Pos, _shieldedSnareJumper.gameObject.transform.rotation  );
            _shieldedSpwanPercentage = _schieldedSnareJumperPercentageIncreasePerNormalJumper;
            _snareJumpersShielded.Add(snareJumper);
        }
        else
        {
            snareJumper = _poolNormal.Spawn(_spline.Points[0].Pos, _snareJumper.gameObject.transform.rotation );
            _shieldedSpwanPercentage += _schieldedSnareJumperPercentageIncreasePerNormalJumper;
        }
        snareJumper.Init(AudioSequencer.Instance.BeatTime, _totalJumps, _spline, this, _yOffset);
        _snareJumpers.Add(snareJumper);
        return snareJumper;
    }

    /// <summary>
    /// Acts on even beats only. For example, with (int)_startGapOn = 3 and a gap size of 2: counts
    /// 1 and 2 emit; count 3 matches 3+0 and is skipped, making the gap count 1; count 4 matches
    /// 3+1 and is skipped, the gap count reaches 2 and both counters reset. The stream is two
    /// jumpers, then two holes, repeating.
    /// </summary>
    public void OnAudioBeat(int beat)
    {
        if(_overrideReactOnPlayerDistance >= 0 && !_reactOnPlayerDistanceComp.Active)
        {
            return;
        }

        if(beat % 2 == 0)
        {
            var emit = true;
            if(_gapSize > 0)
            {
                if(++_snareJumperCount == (int)_startGapOn + _gapCount)
                {
                    if(++_gapCount == _gapSize)
                    {
                        _snareJumperCount = 0;
                        _gapCount = 0;
                    }
                    emit = false;
                }
            }

            if(emit)
            {
                Emit();
            }

            // Jump runs over a snapshot, so if a jumper leaves _snareJumpers through
            // OnSnareJumperEnd or OnSnareJumperKilled during the loop, the iteration is not
            // affected.
            _snareJumperTempList.Clear();
            _snareJumperTempList.AddRange(_snareJumpers);
            for(int i = 0; i < _snareJumperTempList.Count; i++)
            {
                var snareJumper = _snareJumperTempList[i];
                snareJumper.Jump();
            }
        }
    }

    /// <summary>
    /// Fills the spline as though earlier beats had already run. With _totalJumps = 5 and no gaps,
    /// it emits four jumpers at start positions 4, 3, 2 and 1, furthest first, and leaves position
    /// 0 for the next beat's emit. A gap skip leaves its position empty.
    /// </summary>
    private void PreSpawn()
    {
        for(int i = _totalJumps - 2; i >= 0 ; i--)
        {
            if(_gapSize > 0)
            {
                if(++_snareJumperCount == (int)_startGapOn + _gapCount)
                {
                    if(++_gapCount == _gapSize)
                    {
                        _snareJumperCount = 0;
                        _gapCount = 0;
                    }
                    continue;
                }
            }

            var snareJump = Emit();

            snareJump.SetStartPos(i + 1);
        }
    }

    /// <summary>
    /// Both callbacks return the jumper to its pool; the ownership check in RemoveSnareJumper makes
    /// repeated reports harmless.
    /// </summary>
    public void OnSnareJumperEnd(SnareJumper snareJumper)
    {
        RemoveSnareJumper(snareJumper);
    }

    public void OnSnareJumperKilled(SnareJumper snareJumper)
    {
        RemoveSnareJumper(snareJumper);
    }
}
