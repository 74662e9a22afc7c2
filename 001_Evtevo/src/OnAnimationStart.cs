/*
 * Fires once per playback of the watched animation. It waits a start delay, counted in frame time
 * from when playback is first seen.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnAnimationStart : Trigger {
	[SerializeField]
	private Animation _anim;
    [SerializeField]
    private float _startDelay = 0f;

    private float _animDuration;
	private float _curAnimTime;
    private bool _isAnimPlaying = false;

    protected new void Start () {
		_animDuration = _anim.clip.length;
	}

	protected void Update () {
		if (_anim.isPlaying && !_isAnimPlaying) {
            _curAnimTime += Time.deltaTime;

            if (_curAnimTime >= _startDelay) {
                _isAnimPlaying = true;
                Run();
            }
		} else if (!_anim.isPlaying || (_curAnimTime += Time.deltaTime) > _animDuration) {
            if (_isAnimPlaying) {
                _curAnimTime = 0;
                _isAnimPlaying = false;
            }
        }
	}
}
