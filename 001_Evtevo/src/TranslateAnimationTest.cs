/*
 * Moves each listed transform in X and Z along two curves once Trigger starts it, adding the
 * per-frame change in each curve's value with Translate. When time passes the later curve end,
 * each transform is snapped to its precomputed end position. The targets are then recomputed from
 * the new positions, and the animation either loops or stops.
 */
using UnityEngine;
using Evtevo.TriggerSystem;
using System.Collections.Generic;

public class TranslateAnimationTest : Action {
	private float[] _endX;
	private float[] _endZ;
	[SerializeField] private AnimationCurve _horizontal = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	[SerializeField] private AnimationCurve _vertical = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	[SerializeField] private bool _loop;
	[SerializeField] private Transform[] _transforms = new Transform[1];
	private float _animEnd;
	private float _animTime;
	private bool _animating;

	public void Awake () {
		// The animation length is the later of the two curves' last key times.
		_animEnd = Mathf.Max(_horizontal[_horizontal.length - 1].time, _vertical[_vertical.length - 1].time);
		StartOver();
	}
	
	public void Update () {
		if (!_animating) {
			return;
		}
		_animTime += Time.deltaTime;
	    if (_animTime > _animEnd) {
            for (int i = 0; i < _transforms.Length; i++) {
                Transform t = _transforms[i];
                t.localPosition = new Vector3(_endX[i], t.localPosition.y, _endZ[i]);
            }
            if (_loop == false) {
                _animating = false;
            }
            StartOver();
			return;
		}
		foreach (Transform t in _transforms) {
            t.Translate(AnimationCurveDelta(_horizontal, Time.deltaTime), 0, AnimationCurveDelta(_vertical, Time.deltaTime));
        }
	}

    private void Reset() {
        // Unity calls Reset in the editor; it makes the first entry this object's own transform.
        _transforms[0] = transform;
        StartOver();
    }

	public override void Trigger() {
		if (!_animating) {
			_animating = true;
            StartOver();
		}
	}

	private float AnimationCurveDelta(AnimationCurve animationCurve, float deltaTime) {
	    // With a linear 0→1 curve over one second, _animTime 0.5 and deltaTime 0.1, this gives 0.5
	    // − 0.4 = 0.1 units for this frame.
	    return animationCurve.Evaluate(_animTime) - animationCurve.Evaluate(_animTime - deltaTime);
	}

    private void StartOver() {
        _animTime = 0;
        // The total offset is the curve's value at its last key. With the default curves, each
        // transform ends 1 unit further along X and Z.
        float moveX = _horizontal.Evaluate(_horizontal[_horizontal.length - 1].time);
        float moveZ = _vertical.Evaluate(_vertical[_vertical.length - 1].time);
        List<float> backEndX = new List<float>();
        List<float> backEndZ = new List<float>();
        for(int i = 0; i < _transforms.Length; i++) {
            Transform t = _transforms[i];
            backEndX.Add(t.localPosition.x + moveX);
            backEndZ.Add(t.localPosition.z + moveZ);
        }
        _endX = backEndX.ToArray();
        _endZ = backEndZ.ToArray();
    }
}
