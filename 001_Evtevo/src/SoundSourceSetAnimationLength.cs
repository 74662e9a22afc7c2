/*
 * Stretches a clip so it plays once over a sound-source timer, then rewinds it and deactivates its
 * own GameObject when the timer ends.
 */
using UnityEngine;

public class SoundSourceSetAnimationLength : MonoBehaviour
{
    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private AnimationClip _animationClip;

    private bool _active;

    private float _length;

    private void Start()
    {
        _length = _animation[_animationClip.name].length;
    }

    private void OnDisable()
    {
        _active = false;
        _animation[_animationClip.name].time = 0;
    }

    private void Update()
    {
        var value = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.SoundSourceTimer, this);
        if (value > 0 && !_active)
        {
            // Clip length 2 and timer 8 give speed 0.25, so the clip spans all 8 seconds.
            var speed = _length/value;
            _animation[_animationClip.name].speed = speed;
            _active = true;
        }
        else if (value <= float.Epsilon && _active)
        {
            _active = false;
            _animation[_animationClip.name].time = 0;
            // Deactivating runs OnDisable, which repeats the reset; Update then stops until
            // something re-enables the object.
            gameObject.SetActive(false);
        }
    }
}
