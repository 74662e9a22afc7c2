/*
 * Moves one or more transforms between a closed and an open local position. A normal move replays
 * per-axis animation curves. A command that arrives while a move is still running instead drives
 * the gate straight to the target at a fixed speed. Start records each transform's current local
 * X/Z as the closed target, and the position reached after translating by the curves' final values
 * as the open target. Trigger picks the new state and raises the animating flag. Update then
 * advances the motion each frame, finishes it, and fires the matching trigger. Transforms with a
 * Rigidbody are moved through MovePosition.
 */
using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;

public class GateOpenCloser : Action
{
    /// <summary>
    /// Horizontal drives movement along each transform's own X axis and Vertical along its own Z
    /// axis, through Translate. The later of the two curves' final key times sets how long a normal
    /// open lasts.
    /// </summary>
    [SerializeField, InspectorComment("When chaning the length of the curves don't forget to change the length of both Horizontal and Vertical!")]
    private AnimationCurvesHolder _open;

    /// <summary>
    /// A normal close sums these curves' per-frame deltas. The gate lands on the recorded closed
    /// position only if they undo the open curves' total offset; the final snap in Update covers
    /// any remaining gap.
    /// </summary>
    [SerializeField, InspectorComment("When chaning the length of the curves don't forget to change the length of both Horizontal and Vertical!")]
    private AnimationCurvesHolder _close;

    /// <summary>
    /// Local units per second, applied through MoveTowards, while a close is reversed into an open.
    /// The close speed below works the same way for the opposite case.
    /// </summary>
    [SerializeField]
    private float _forceOpenSpeed = 3.0f;

    [SerializeField]
    private float _forceCloseSpeed = 3.0f;

    /// <summary>
    /// Fired through TriggerUtility whenever an open begins, whether curve-driven or forced; the
    /// other three objects cover open finished, close start and close finished.
    /// </summary>
    [SerializeField]
    private GameObject _onOpenStart;

    [SerializeField]
    private GameObject _onOpenFinished;

    [SerializeField]
    private GameObject _onCloseStart;

    [SerializeField]
    private GameObject _onCloseFinished;

    [SerializeField]
    private bool _debug;

    /// <summary>
    /// Moved together as one gate. Reset puts this object's own transform in slot 0. Entries with a
    /// Rigidbody need a parent, because their targets are converted with t.parent.TransformPoint.
    /// </summary>
    [SerializeField]
    private Transform[] _transforms = new Transform[1];

    /// <summary>
    /// Seconds since the current curve-driven move began. Trigger resets it only when a move starts
    /// from rest, not when it forces a reversal.
    /// </summary>
    private float _animTime;

    private bool _animating;

    private float _animEndOpen;

    private float _animEndClose;

    /// <summary>
    /// Target local coordinates, index-aligned with _transforms and _rigidbodies and filled once in
    /// Start.
    /// </summary>
    private List<float> _openX = new List<float>();

    private List<float> _openZ = new List<float>();

    private List<float> _closeX = new List<float>();

    private List<float> _closeZ = new List<float>();

    /// <summary>
    /// Holds a null entry for transforms without a Rigidbody, so index i always matches
    /// _transforms[i].
    /// </summary>
    private List<Rigidbody> _rigidbodies = new List<Rigidbody>();

    private OpenCloseState _state;

    /// <summary>
    /// Set only by StopAcceptingInputs; once true, Trigger ignores every later command, and nothing
    /// here clears it.
    /// </summary>
    private bool _stopAcceptingInputs;

    public OpenCloseState State
    {
        get { return _state; }
    }

    public void Start()
    {
        // The later final key of the two curves ends the move. For example, Horizontal ending at
        // 1.2 s and Vertical at 0.8 s gives 1.2 s.
        _animEndOpen = Mathf.Max(_open.Horizontal.keys[_open.Horizontal.keys.Length - 1].time, _open.Vertical.keys[_open.Vertical.keys.Length - 1].time);
        _animEndClose = Mathf.Max(_close.Horizontal.keys[_close.Horizontal.keys.Length - 1].time, _close.Vertical.keys[_close.Vertical.keys.Length - 1].time);

        // Curve-driven motion sums to Evaluate(end) minus Evaluate(0), so this final-value offset
        // matches it only when the open curves start at zero.
        var x = _open.Horizontal.keys[_open.Horizontal.keys.Length - 1].value;
        var z = _open.Vertical.keys[_open.Vertical.keys.Length - 1].value;

        // We will move the gate to the open position quickly and see where it should go.
        _animTime = 0;

        // For each transform: store the closed target, trial-translate by the open offset, store
        // the result as the open target, then put the world position back so the gate starts
        // closed.
        for (var i = 0; i < _transforms.Length; i++)
        {
            var t = _transforms[i];

            if (t.rigidbody != null)
            {
                _rigidbodies.Add(t.rigidbody);
            }
            else
            {
                _rigidbodies.Add(null);
            }

            _closeX.Add(t.localPosition.x);
            _closeZ.Add(t.localPosition.z);

            var startingPos = t.position;

            t.Translate(x, 0, z);

            _openX.Add(t.localPosition.x);
            _openZ.Add(t.localPosition.z);

            t.position = startingPos;
        }
    }

    public void Update()
    {
        if (!_animating)
        {
            return;
        }

        // Forced states come from Trigger reversing a move that is still in progress. They ignore
        // the curves and head straight for the stored targets from wherever the gate is.
        if (State == OpenCloseState.ForceOpen || State == OpenCloseState.ForceClose)
        {
            bool axisReached = true;

            for (int i = 0; i < _transforms.Length; i++)
            {
                Transform t = _transforms[i];
                Rigidbody r = _rigidbodies[i];
                Vector3 v = Vector3.zero;

                switch (State)
                {
                    case OpenCloseState.ForceOpen:
                        // Y comes from the current position, so only X and Z are driven.
                        v = new Vector3(_openX[i], t.localPosition.y, _openZ[i]);
                        // MoveTowards never overshoots. At 3 units/s and 0.02 s frames, each step
                        // is at most 0.06 units.
                        Vector3 v1 = Vector3.MoveTowards(t.localPosition, v,
                                                                    _forceOpenSpeed * Time.deltaTime);
                        // A Rigidbody needs a world position, so the local target goes through the
                        // parent's TransformPoint; a plain transform gets the local value
                        // directly.
                        if (r != null)
                            r.MovePosition(t.parent.TransformPoint(v1));
                        else
                            t.localPosition = v1;
                        break;
                    case OpenCloseState.ForceClose:
                        v = new Vector3(_closeX[i], t.localPosition.y, _closeZ[i]);
                        Vector3 v2 = Vector3.MoveTowards(t.localPosition, v,
                                                                _forceCloseSpeed * Time.deltaTime);
                        if (r != null)
                            r.MovePosition(t.parent.TransformPoint(v2));
                        else
                            t.localPosition = v2;
                        break;
                }

                var distanceFromWanted = Vector3.Distance(t.localPosition, v);
                // Every transform must be within 0.05 units of its target before the forced move
                // counts as finished.
                if ((distanceFromWanted > 0.05f))
                {
                    axisReached = false;
                }
            }

            // The state stays ForceOpen or ForceClose after finishing. Trigger and GateStateChange
            // treat these the same as Open and Close.
            if (axisReached)
            {
                if (State == OpenCloseState.ForceClose)
                {
                    TriggerUtility.Trigger(_onCloseFinished, this);
                }
                else if (State == OpenCloseState.ForceOpen)
                {
                    TriggerUtility.Trigger(_onOpenFinished, this);
                }

                _animating = false;
            }
        }
        else
        {
            // Advanced before any curve is evaluated, so AnimationCurveDelta measures the span
            // that ends at this frame.
            _animTime += Time.deltaTime;

            float animEnd = 0;
            switch (State)
            {
                case OpenCloseState.Open:
                    animEnd = _animEndOpen;
                    break;
                case OpenCloseState.Close:
                    animEnd = _animEndClose;
                    break;
            }

            // When the time passes the duration, every transform snaps exactly to its stored
            // target, so no drift from summed per-frame deltas remains. The finished trigger is
            // then fired.
            if (_animTime > animEnd)
            {
                for (int i = 0; i < _transforms.Length; i++)
                {
                    Transform t = _transforms[i];
                    Rigidbody r = _rigidbodies[i];

                    Vector3 v = new Vector3();

                    switch (State)
                    {
                        case OpenCloseState.Open:
                            v = new Vector3(_openX[i], t.localPosition.y, _openZ[i]);
                            break;
                        case OpenCloseState.Close:
                            v = new Vector3(_closeX[i], t.localPosition.y, _closeZ[i]);
                            break;
                    }

                    if (r != null)
                        r.MovePosition(t.parent.TransformPoint(v));
                    else
                        t.localPosition = v;
                }

                if (State == OpenCloseState.Close)
                {
                    TriggerUtility.Trigger(_onCloseFinished, this);
                }

                if (State == OpenCloseState.Open)
                {
                    TriggerUtility.Trigger(_onOpenFinished, this);
                }

                _animating = false;
                return;
            }

            // Before the end, each transform moves by how much each curve changed over this frame,
            // along its own axes. A Rigidbody is then sent to the transform's new world position.
            for (int i = 0; i < _transforms.Length; i++)
            {
                Transform t = _transforms[i];
                Rigidbody r = _rigidbodies[i];
                switch (State)
                {
                    case OpenCloseState.Open:
                        t.Translate(AnimationCurveDelta(_open.Horizontal, Time.deltaTime), 0, AnimationCurveDelta(_open.Vertical, Time.deltaTime));

                        if (r != null)
                            r.MovePosition(t.position);
                        break;
                    case OpenCloseState.Close:
                        t.Translate(AnimationCurveDelta(_close.Horizontal, Time.deltaTime), 0, AnimationCurveDelta(_close.Vertical, Time.deltaTime));

                        if (r != null)
                            r.MovePosition(t.position);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Unity calls this when the component is added or reset in the editor; it makes the gate move
    /// its own transform by default.
    /// </summary>
    void Reset()
    {
        _transforms[0] = transform;
    }

    /// <summary>
    /// Trigger this object
    /// </summary>
    /// <param name="data">Open or close data</param>
    public override void Trigger(EventData data)
    {
        if (_debug)
        {
            Debug.Log("" + data + "State: " + State);
        }

        if (_stopAcceptingInputs)
        {
            return;
        }

        // The data is cast to OpenCloseData, so any other EventData type throws
        // InvalidCastException. Opening from rest starts a curve-driven open from time zero.
        if (((OpenCloseData)data).State == OpenCloseState.Open)
        {
            if (!_animating && State != OpenCloseState.Open && State != OpenCloseState.ForceOpen) // We have to be completely close
            {
                TriggerUtility.Trigger(_onOpenStart, this);
                _animTime = 0;
                _state = OpenCloseState.Open;
            }
            else if (_animating && State != OpenCloseState.Open)
            {
                TriggerUtility.Trigger(_onOpenStart, this);
                _state = OpenCloseState.ForceOpen;
            }
        }
        else
        {
            if (!animation)
            {
                if (State == default(OpenCloseState) || State == OpenCloseState.Close || State == OpenCloseState.ForceClose)
                {
                    return;
                }
            }

            if (!_animating && State != OpenCloseState.Close && State != OpenCloseState.ForceClose) // We have to be completely open
            {
                TriggerUtility.Trigger(_onCloseStart, this);
                _animTime = 0;
                _state = OpenCloseState.Close;
            }
            else if (_animating && State != OpenCloseState.Close)
            {
                TriggerUtility.Trigger(_onCloseStart, this);
                _state = OpenCloseState.ForceClose;
            }
        }

        if (_debug)
        {
            Debug.Log("New State: " + State);
        }

        // Reached by every call that got past _stopAcceptingInputs, so Update resumes work on the
        // next frame.
        _animating = true;
    }

    /// <summary>
    /// One-way switch that makes Trigger return early from now on.
    /// </summary>
    public void StopAcceptingInputs()
    {
        if (_debug)
        {
            Debug.Log("Disabled gate!!");
        }

        _stopAcceptingInputs = true;
    }

    /// <summary>
    /// Returns how much you have to adjust the animation curve from delta time t
    /// </summary>
    /// <param name="animationCurve">AnimationCurve</param>
    /// <param name="deltaTime">Time.deltaTime</param>
    private float AnimationCurveDelta(AnimationCurve animationCurve, float deltaTime)
    {
        // The curve's value now minus its value one frame earlier. For a curve rising linearly
        // from 0 to 2 over 1 s, with _animTime 0.5 and deltaTime 0.1, this gives 1.0 - 0.8 = 0.2.
        return animationCurve.Evaluate(_animTime) - animationCurve.Evaluate(_animTime - deltaTime);
    }
}
