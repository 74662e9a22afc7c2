/*
 * Plays a curve-driven move on a set of transforms once per trigger, or repeatedly when looping.
 * Start can stretch both curves to a beat count, records start positions, splits the targets into
 * rigidbodies and plain transforms, and makes the rigidbodies kinematic without gravity. Each step
 * moves a target by the change in curve value since the previous step. StartOver precomputes each
 * target's local end point so that the end of a run can snap to it exactly, and it resets the
 * clock.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves each transform along its local X and Z, following two curves over time; rigidbodies are
/// moved in FixedUpdate and plain transforms in Update, or in FixedUpdate too when any target has a rigidbody.
/// </summary>
public class TranslateAnimation : Evtevo.TriggerSystem.Action
{
	[SerializeField]
	private bool _loop;
    [SerializeField]
    private bool _resetPositionOnLoadCheckpoint;
	[SerializeField]
	[InspectorComment("Set this to >0 to automatically change the length of the curves to that amount of beats. This only works if the curves have exactly 2 keys!")]
	private int _overrideCurveLengthToBeats;
    [SerializeField]
    private AnimationCurve _horizontal = new AnimationCurve(new[] {new Keyframe(0, 0), new Keyframe(1, 1)});
    [SerializeField]
    private Transform[] _transforms = new Transform[1];
    [SerializeField]
	private AnimationCurve _vertical = new AnimationCurve(new[] { new Keyframe(0, 0), new Keyframe(1, 1) });
	private float _animEnd;
	private float _animTime;
    private bool _animating;
	/// <summary>
	/// _endX and _endZ hold each target's local end coordinates, indexed in the same order as
	/// _transforms.
	/// </summary>
	private float[] _endX;
	private float[] _endZ;
	private float[] _startX;
	private float[] _startZ;
	private Vector3 _move;

	private List<Transform> _transformsWithoutRigidbody = new List<Transform>();
	private List<Rigidbody> _rigidbodys = new List<Rigidbody>();

	public void Start ()
	{
		if (_overrideCurveLengthToBeats > 0)
		{
			// Replace last curve keys by beat duration keys.
			Keyframe key = _horizontal[1];
			// With a BeatTime of 0.5 and 4 beats, the second key moves to time 2 and keeps its
			// value.
			key.time = AudioSequencer.Instance.BeatTime * _overrideCurveLengthToBeats;
			// Keyframe is a struct, so changing key.time only changes the copy; the key is removed
			// and added again to update the curve.
			_horizontal.RemoveKey(1);
			_horizontal.AddKey(key);

			key = _vertical[1];
			key.time = AudioSequencer.Instance.BeatTime * _overrideCurveLengthToBeats;
			_vertical.RemoveKey(1);
			_vertical.AddKey(key);
		}

		// The run lasts until the later of the two curves' last key times.
		_animEnd = Mathf.Max(_horizontal[_horizontal.length - 1].time, _vertical[_vertical.length - 1].time);
		
		_startX = new float[_transforms.Length];
		_startZ = new float[_transforms.Length];
		for (int i = 0; i < _transforms.Length; i++)
		{
			var transform = _transforms[i];
			
			_startX[i] = transform.localPosition.x;
			_startZ[i] = transform.localPosition.z;

			if (transform.rigidbody != null)
			{
				var body = transform.rigidbody;
				_rigidbodys.Add(body);
				// Kinematic bodies ignore forces, so only the MovePosition calls in FixedUpdate
				// move them.
				body.useGravity = false;
				body.isKinematic = true;
			}
			else
			{
				_transformsWithoutRigidbody.Add(transform);
			}
		}

		// StartOver fills the end arrays and zeroes the clock but does not start playback;
		// _animating stays false until Trigger.
		StartOver();
	}

	public void Update()
	{
		// When any target has a rigidbody, FixedUpdate runs the clock and moves the plain
		// transforms too, so only one of the two adds to _animTime.
		if (_transformsWithoutRigidbody.Count > 0 && _rigidbodys.Count == 0 && _animating)
		{
			_animTime += Time.deltaTime;

			// The step that passes _animEnd is not applied; the targets snap to the precomputed
			// end instead.
			if (_animTime > _animEnd)
			{
			    for (int i = 0; i < _transformsWithoutRigidbody.Count; i++)
			    {
			        // IndexOf maps the target back to its slot in _transforms, because the end
			        // arrays use that indexing.
			        int index = System.Array.IndexOf(_transforms, _transformsWithoutRigidbody[i]);
			        if (_endX != null && _endX.Length > index && _endZ != null && _endZ.Length > index)
			        {
			            var transform = _transformsWithoutRigidbody[i];
			            transform.localPosition = new Vector3(_endX[index], transform.localPosition.y, _endZ[index]);
			        }
			    }
                
			    if (!_loop)
			    {
					_animating = false;
			    }

			    // When looping, StartOver computes new ends from where each target now stands, so
			    // every loop adds the offset again from there instead of returning to the start.
			    StartOver();
			    return;
			}

			// The move is the curve's change across this frame: if a curve reads 0.4 at _animTime
			// minus deltaTime and 0.5 at _animTime, that axis moves 0.1.
			_move.Set(
				AnimationCurveDelta(_horizontal, Time.deltaTime), 
				0, 
				AnimationCurveDelta(_vertical, Time.deltaTime));
            
			for (int i = 0; i < _transformsWithoutRigidbody.Count; i++)
			    _transformsWithoutRigidbody[i].Translate(_move);
        }
	}

	public void FixedUpdate()
	{
		if (_rigidbodys.Count > 0 && _animating)
		{
			_animTime += Time.deltaTime;

			if (_animTime > _animEnd)
			{
			    for (int i = 0; i < _rigidbodys.Count; i++)
			    {
			        var body = _rigidbodys[i];
			        int index = System.Array.IndexOf(_transforms, body.transform);
			        if (_endX != null && _endX.Length > index && _endZ != null && _endZ.Length > index)
			        {
			            // The end arrays follow _transforms, so the body's own index is looked up;
			            // the local end point is turned into world space through the parent.
			            var bodyTransform = body.transform;
			            Vector3 localEnd = new Vector3(_endX[index], bodyTransform.localPosition.y, _endZ[index]);
			            body.position = bodyTransform.parent != null ? bodyTransform.parent.TransformPoint(localEnd) : localEnd;
			        }
			    }

			    for (int i = 0; i < _transformsWithoutRigidbody.Count; i++)
			    {
			        var plain = _transformsWithoutRigidbody[i];
			        int index = System.Array.IndexOf(_transforms, plain);
			        if (_endX != null && _endX.Length > index && _endZ != null && _endZ.Length > index)
			            plain.localPosition = new Vector3(_endX[index], plain.localPosition.y, _endZ[index]);
			    }

			    if (!_loop)
			    {
					_animating = false;
			    }

			    StartOver();
			    return;
			}

			_move.Set(
				AnimationCurveDelta(_horizontal, Time.deltaTime),
				0, 
				AnimationCurveDelta(_vertical, Time.deltaTime));
            
			for (int i = 0; i < _rigidbodys.Count; i++)
			{
				// The local move is turned into world space with TransformDirection, and
				// MovePosition lets physics carry the body there.
				Vector3 newPosition = _rigidbodys[i].position + _rigidbodys[i].transform.TransformDirection(_move);
				_rigidbodys[i].MovePosition(newPosition);
			}

			for (int i = 0; i < _transformsWithoutRigidbody.Count; i++)
			    _transformsWithoutRigidbody[i].Translate(_move);
        }
	}
	
    void Reset()
    {
        StartOver();

        _transforms[0] = transform;
    }

	public override void Trigger()
    {
        // Triggering while a run is playing does nothing; otherwise StartOver recomputes the ends
        // from the current positions before the first step.
        if (!_animating)
        {
            _animating = true;
            StartOver();
        }
    }

    float AnimationCurveDelta(AnimationCurve animationCurve, float deltaTime)
    {
        // Sampling at _animTime minus deltaTime gives the value at the previous step, so
        // consecutive deltas add up to the curve's change.
        return animationCurve.Evaluate(_animTime) - animationCurve.Evaluate(_animTime - deltaTime);
    }

	private void StartOver()
	{
		// The curves' final values give the total local offset of one run; each curve uses its own
		// last key, not _animEnd.
		float endX = _horizontal.Evaluate(_horizontal.keys[_horizontal.keys.Length - 1].time);
		float endZ = _vertical.Evaluate(_vertical.keys[_vertical.keys.Length - 1].time);

		_animTime = 0;

		List<float> endsX = new List<float>();
		List<float> endsZ = new List<float>();
		for (int i = 0; i < _transforms.Length; i++)
		{
			var transform = _transforms[i];
		    // Each target is moved by the full offset along its local axes to read the resulting
		    // local position, then put back at its saved world position.
		    Vector3 pos = transform.position;
			transform.Translate(endX, 0, endZ);

			endsX.Add(transform.localPosition.x);
			endsZ.Add(transform.localPosition.z);
			
		    transform.position = pos;
		}

		_endX = endsX.ToArray();
		_endZ = endsZ.ToArray();
	}
}
