/*
 * Polls the player's SoundSourceTimer each frame and, while it is above zero, ramps the clip's
 * playback speed from _startSpeed to _endSpeed over the first timer value seen.
 */
using UnityEngine;

public class SoundSourceAnimationSpeedAdjuster : MonoBehaviour
{
    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private AnimationClip _animationClip;

    [SerializeField]
    private float _startSpeed = 1f;

    [SerializeField]
    private float _endSpeed = 2f;

    private bool _active;
    private float _totalTime;
    private float _timeElapsed;

    private void Update()
    {
        var value = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.SoundSourceTimer, this);
        if (value > 0 && !_active)
        {
            _active = true;
            _totalTime = value;
            _timeElapsed = 0;
        }
        else if (value <= float.Epsilon && _active)
        {
            _active = false;
        }
        else if (_active)
        {
            _timeElapsed += Time.deltaTime;
            // With the default speeds and a first value of 10, f is 0.5 after 5 seconds, giving
            // speed 1.5; Lerp clamps f, so speed holds at _endSpeed past the end.
            var f = _timeElapsed / _totalTime;
            _animation[_animationClip.name].speed = Mathf.Lerp(_startSpeed, _endSpeed, f);
        }
    }
}
