/*
 * Raises an event once the assigned Animation has played for _delay seconds, then re-arms after
 * the clip length has passed or when playback stops.
 */
using UnityEngine;

public class AnimationEventTrigger : EventTrigger
{
    [SerializeField] private Animation _anim;
    [SerializeField] private float _delay;
    private float _animDuration;
    private float _curAnimTime;
    private bool _isAnimPlaying;

    protected void Start()
    {
        _animDuration = _anim.clip.length;
    }

    protected void Update()
    {
        if (_anim.isPlaying && !_isAnimPlaying)
        {
            _curAnimTime += Time.deltaTime;

            if (_curAnimTime >= _delay)
            {
                _isAnimPlaying = true;
                OnTriggerEvent(new EventData());
            }
        }
        else if (!_anim.isPlaying || (_curAnimTime += Time.deltaTime) > _animDuration)
        {
            _curAnimTime = 0;
            _isAnimPlaying = false;
        }
    }
}
