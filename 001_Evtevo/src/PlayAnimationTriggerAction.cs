/*
 * Plays a clip on _object when triggered and calls the inherited Run once the clip's length has
 * passed; Update checks this each frame.
 */
using UnityEngine;

public class PlayAnimationTriggerAction : ActionTrigger {
    [SerializeField]
    private PlayableAnimation _animation;

    [SerializeField]
    private GameObject _object;

    private float _animationEndTime;

    private void Start() {
        _animationEndTime = 0f;
    }

    private void Update() {
        // _animationEndTime is reset here, so Run is called once after the clip
        // ends.
        if( ( _animationEndTime > 0f ) && ( _animationEndTime < Time.time ) ) {
            _animationEndTime = 0f;
            Run();
        }
    }

    private void Reset() {
        ObjectsToTrigger[0] = gameObject;
        _object = gameObject;
    }

    public override void Trigger() {
        _object.animation.Play( _animation.AnimationClip.name, _animation.Mode );
        // The deadline uses the clip length alone. Triggering again before it passes pushes it
        // back, so Run fires once, after the latest trigger.
        _animationEndTime = Time.time + _animation.AnimationClip.length;
    }
}
