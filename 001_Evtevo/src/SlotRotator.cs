/*
 * Rotates an object, and any extra transforms whose conditions hold, about its Y axis by the next
 * _rotations entry on each Trigger call, cycling through the entries. A positive RotationTime
 * captures start and target orientations in Trigger and lets FixedUpdate interpolate toward them,
 * raising OnRotationStart on the first step and OnRotationFinished after snapping to the target; a
 * zero or negative time applies the turn at once. Objects with a rigidbody turn in world space
 * through MoveRotation, others through their local rotation.
 */
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using Evtevo.TriggerSystem;
using UnityEngine;

public class SlotRotator : Action
{
    [SerializeField]
    private RotationData[] _rotations;

    [SerializeField]
    private Transform _objectToRotate;

    [SerializeField]
    private ConditionsTransforms[] _conditionalRotateObjects;

    [SerializeField]
    private bool _dontAllowWhileRotating;

    public Transform ObjectToRotate
    {
        get { return _objectToRotate; }
    }

    private int _currentIndex;
    private RotationData _currentRotation;
    private float _timeElapsed;
    private bool _rotate;
    /// <summary>
    /// True between rotations, so the first FixedUpdate of each rotation raises OnRotationStart;
    /// set in Start and again when a rotation finishes.
    /// </summary>
    private bool _rotateStart;
    private Quaternion _start;
    private Quaternion _finish;
    /// <summary>
    /// These three lists are parallel: the same index holds one transform, its starting orientation
    /// and its target orientation.
    /// </summary>
    private List<Transform> _additinalTransforms;
    private List<Quaternion> _additinalTransformsStarts;
    private List<Quaternion> _additinalTransformsFinishes;
    /// <summary>
    /// Set when any included entry has AlsoRotateCamera, so input directions are refreshed on each
    /// step of the turn.
    /// </summary>
    private bool _rotateCamera;

    private void Start()
    {
        // Entries flagged AlsoRotateCamera get the main camera's transform appended once here, so
        // later code treats the camera like any other listed transform.
        foreach (var conditionalRotateObject in _conditionalRotateObjects)
        {
            if (conditionalRotateObject.AlsoRotateCamera)
            {
                var list = new List<Transform>(conditionalRotateObject.Transforms);
                list.Add(Camera.main.transform);
                conditionalRotateObject.Transforms = list.ToArray();
            }
        }
        _rotateStart = true;
    }

    public override void Trigger()
    {
        // When blocking is off, a call mid-rotation restarts from the current pose: the new target
        // is the present angle plus DegreesToRotate, not the previous target plus it.
        if (_rotate && _dontAllowWhileRotating)
        {
            return;
        }

        _currentRotation = _rotations[_currentIndex++];
        if (_currentIndex >= _rotations.Length)
        {
            _currentIndex = 0;
        }

        if (_currentRotation.RotationTime > 0)
        {
            // With a rigidbody, world rotation is captured to match MoveRotation in FixedUpdate;
            // otherwise local rotation. Example: Y at 90 and DegreesToRotate 45 give a target Y of
            // 135, with X and Z kept.
            if (ObjectToRotate.rigidbody == null)
            {
                _start = ObjectToRotate.localRotation;
                _finish = Quaternion.Euler(ObjectToRotate.localEulerAngles.x, ObjectToRotate.localEulerAngles.y + _currentRotation.DegreesToRotate, ObjectToRotate.localEulerAngles.z);
            }
            else
            {
                _start = ObjectToRotate.rotation;
                _finish = Quaternion.Euler(ObjectToRotate.eulerAngles.x, ObjectToRotate.eulerAngles.y + _currentRotation.DegreesToRotate, ObjectToRotate.eulerAngles.z);
            }
            _timeElapsed = 0;
            _additinalTransforms = new List<Transform>();
            _additinalTransformsStarts = new List<Quaternion>();
            _additinalTransformsFinishes = new List<Quaternion>();
            _rotateCamera = false;
            // We have a Where, since we only want to rotate the transforms that actually fulfills the conditions.

            var conditionChecks = _conditionalRotateObjects.Where(conditionalRotateObject => conditionalRotateObject.Conditions.All(c => c.Evaluate()));
            // Conditions are evaluated once, as this loop enumerates the Where query; an entry
            // with an empty Conditions array always passes, since All is true for an empty
            // sequence.
            foreach (var conditionalRotateObject in conditionChecks)
            {
                if (conditionalRotateObject.AlsoRotateCamera)
                {
                    _rotateCamera = true;
                }
                _additinalTransforms.AddRange(conditionalRotateObject.Transforms);
                // Each transform picks its space by the same rigidbody test used for
                // ObjectToRotate, so start and finish match the space FixedUpdate writes.
                _additinalTransformsStarts.AddRange(conditionalRotateObject.Transforms.Select(t => t.rigidbody == null ? t.localRotation : t.rotation));
                _additinalTransformsFinishes.AddRange(conditionalRotateObject.Transforms.Select(t => t.rigidbody == null
                    ? Quaternion.Euler(t.localEulerAngles.x, t.localEulerAngles.y + _currentRotation.DegreesToRotate, t.localEulerAngles.z)
                    : Quaternion.Euler(t.eulerAngles.x, t.eulerAngles.y + _currentRotation.DegreesToRotate, t.eulerAngles.z)));
            }
            _rotate = true;
        }
        else
        {
            // The instant path sets localEulerAngles on every matching transform, rigidbody or
            // not, and fires neither OnRotationStart nor OnRotationFinished.
            foreach (var conditionalRotateObject in _conditionalRotateObjects)
            {
                if (conditionalRotateObject.Conditions.All(c => c.Evaluate()))
                {
                    foreach (var transform in conditionalRotateObject.Transforms)
                    {
                        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + _currentRotation.DegreesToRotate, transform.localEulerAngles.z);
                    }
                }
            }
            ObjectToRotate.localEulerAngles = new Vector3(ObjectToRotate.localEulerAngles.x, ObjectToRotate.localEulerAngles.y + _currentRotation.DegreesToRotate, ObjectToRotate.localEulerAngles.z);
        }
    }

    private void FixedUpdate()
    {
        if (_rotate)
        {
            if (_rotateStart)
            {
                _rotateStart = false;
                if (_currentRotation.OnRotationStart != null)
                {
                    TriggerUtility.Trigger(_currentRotation.OnRotationStart, this);
                }
            }

            // Time.deltaTime inside FixedUpdate is the fixed step, so with RotationTime 1 and a
            // 0.02 step about 50 interpolated steps run, each with time below 1.
            if (_timeElapsed < _currentRotation.RotationTime)
            {
                var time = _timeElapsed/_currentRotation.RotationTime;
                if (ObjectToRotate.rigidbody != null)
                {
                    ObjectToRotate.rigidbody.MoveRotation(Quaternion.Lerp(_start, _finish, time));
                }
                else
                {
                    ObjectToRotate.localRotation = Quaternion.Lerp(_start, _finish, time);
                }

                for(int i = 0; i < _additinalTransforms.Count; i++)
                {
                    var t = _additinalTransforms[i];
                    if (t.rigidbody != null)
                    {
                        t.rigidbody.MoveRotation(Quaternion.Lerp(_additinalTransformsStarts[i], _additinalTransformsFinishes[i], time));
                    }
                    else
                    {
                        t.localRotation = Quaternion.Lerp(_additinalTransformsStarts[i], _additinalTransformsFinishes[i], time);
                    }
                }
                if (_rotateCamera)
                {
                    InputDeviceManager.UpdateInputDirections();
                }
                _timeElapsed += Time.deltaTime;
            }
            else
            {
                // Finishing writes the exact targets, because the last interpolated step stops
                // short of time 1, then re-arms _rotateStart for the next rotation.
                _rotate = false;
                _rotateStart = true;
                if (ObjectToRotate.rigidbody != null)
                {
                    ObjectToRotate.rigidbody.MoveRotation(_finish);
                }
                else
                {
                    ObjectToRotate.localRotation = _finish;
                }

                for (int i = 0; i < _additinalTransforms.Count; i++)
                {
                    var t = _additinalTransforms[i];
                    if (t.rigidbody != null)
                    {
                        t.rigidbody.MoveRotation(_additinalTransformsFinishes[i]);
                    }
                    else
                    {
                        t.localRotation = _additinalTransformsFinishes[i];
                    }
                }
                TriggerUtility.Trigger(_currentRotation.OnRotationFinished, this);
            }
        }
    }


}
