/*
 * Chains two clips. Trigger plays the first clip on its Animation and records when it will end,
 * and Update plays the second clip on the other Animation once that time has passed.
 */
using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class PlayAnimationTriggerAnimation : Action {
    [SerializeField]
    private PlayableAnimation _firstAnimation;

    [SerializeField]
    private Animation _firstAnimationObject;

    [SerializeField]
    private PlayableAnimation _secondAnimation;

    [SerializeField]
    private Animation _secondAnimationObject;

    private float _animationEndTime;

    private void Start() {
        _animationEndTime = 0f;
    }

    private void Update() {
        // Once the first clip ends, the second is played and the end time is cleared.
        if( ( _animationEndTime > 0f ) && ( _animationEndTime < Time.time ) ) {
            _animationEndTime = 0f;
            _secondAnimationObject.Play( _secondAnimation.AnimationClip.name, _secondAnimation.Mode );
        }
    }

    private void Reset() {
        _firstAnimationObject = gameObject.animation;
        _secondAnimationObject = gameObject.animation;
    }

    public override void Trigger() {
        _firstAnimationObject.Play( _firstAnimation.AnimationClip.name, _firstAnimation.Mode );
        // For a 2.5 s clip triggered at time 10, the second clip starts on the first frame after
        // 12.5. An end time of zero means nothing is pending.
        _animationEndTime = Time.time + _firstAnimation.AnimationClip.length;
    }
}
