/*
 * Moves a pooled enemy along a Bezier spline in discrete jumps, each covering 1/totalJumps of the
 * spline and shaped by an animation curve. Its emitter calls Init to assign spline and counts,
 * optionally SetStartPos, then Jump for each hop; reaching the spline end and PoolDestroy are
 * reported back to the emitter. Spawn restores the health that Start cached from an attached
 * Shootable, so a reused instance starts at full health.
 */
using UnityEngine;
using MiveRix;
using Evtevo;
using System.Collections;

public class SnareJumper : MonoBehaviour, IPoolable
{
    [SerializeField] private AnimationCurve _jumpAnim;
    [SerializeField] private SplineMover _splineMover;
    [SerializeField] private bool _normalizedSpeed;

    [SerializeField] private GameObject _onNoteOffset;
    [SerializeField] private GameObject _onDestroy;

    private SnareJumperEmitter _emitter;
    private float _jumpTime;
    private float _pos;
    private int _currentJump = -1;
    private int _totalJumps;
    private Shootable _shootable;
    private float _shootableHealth;
    private float _yOffset;

    public GameObject OnNoteOffset
    {
        get
        {
            return _onNoteOffset;
        }
    }

    void Start()
    {
        _shootable = GetComponent<Shootable>();
        if (_shootable != null)
            _shootableHealth = _shootable.Health;
    }

    public void Init(float jumpTime, int totalJumps, BezierCurve spline, SnareJumperEmitter emitter, float yOffset)
    {
        _jumpTime = jumpTime;
        _totalJumps = totalJumps;
        _emitter = emitter;
        _splineMover.YOffset = yOffset;
        _splineMover.ResetToStart();
        _splineMover.SplineToMoveAlong = spline;
        // Unsubscribing first keeps a reused pooled instance from receiving OnSplineEnd twice.
        _splineMover.OnSplineEnd -= OnSplineEnd;
        _splineMover.OnSplineEnd += OnSplineEnd;
        // Places the mover just past the start, at 0.001 of the whole spline.
        _splineMover.SetPosNormalizedTotal(0.001f);
        _currentJump = -1;
    }

    public void Jump()
    {
        _currentJump++;

        StartCoroutine(UpdateJump());
    }

    public void PoolDestroy()
    {
        _emitter.OnSnareJumperKilled(this);
    }

    public void SetStartPos(int jumps)
    {
        // Example: slot 2 of 4 places the mover at 0.5.
        _splineMover.SetPosNormalizedTotal(1f / (float)_totalJumps * jumps);

        // Jump() adds one before it moves, so a jumper standing in slot jumps holds jumps - 1.
        _currentJump = jumps - 1;
    }

    IEnumerator UpdateJump()
    {
        float time = 0f;
        float lastValue = 0f;
        while ((time += Time.deltaTime) <= _jumpTime)
        {
            float curValue = _jumpAnim.Evaluate(time / _jumpTime);
            if (_normalizedSpeed)
            {
                // Absolute placement: jump index 1 of 4 with curve value 0.5 gives 0.25 + 0.125 =
                // 0.375.
                float normalizedPos = (float)_currentJump / (float)_totalJumps + (curValue / _totalJumps);
                _splineMover.SetPosNormalizedTotal(normalizedPos);
            }
            else
            {
                // Relative mode adds only this frame's curve change scaled to one jump's share, so
                // it builds on wherever the mover is.
                float normalizedDistDelta = (curValue - lastValue) / _totalJumps;
                _splineMover.UpdatePosNormalized(normalizedDistDelta);
            }
            lastValue = curValue;
            yield return null;
        }
    }

    void OnSplineEnd()
    {
        _emitter.OnSnareJumperEnd(this);
    }

    public void Spawn()
    {
        if (_shootable != null)
            _shootable.Health = _shootableHealth;
    }

    public void Despawn()
    {

    }

    public void Destroy()
    {
        if (_onDestroy != null) _onDestroy.Trigger(this);
    }
}
