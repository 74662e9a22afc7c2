/*
 * Restarts a configured clip on an Animation component, applying the clip's speed and layer each
 * time before playing it in the configured mode.
 */
using System;

using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class PlayAnimation : Action {
    [SerializeField]
    private PlayableAnimation _animation;

    [SerializeField]
    private Animation _animationObject;

    private string _animName;

    public Animation AnimationObject {
        get {
            return _animationObject;
        }
        set {
            _animationObject = value;
        }
    }

    private void Awake() {
        _animName = _animation.AnimationClip.name;
    }

    private void Reset() {
        AnimationObject = gameObject.animation;
    }

    public override void Trigger() {
        AnimationObject.Stop( _animName );
        AnimationState animationState = AnimationObject[_animName];
        animationState.speed = _animation.Speed;
        animationState.layer = _animation.Layer;

        // Only a speed of exactly -1 counts as reverse: time jumps to the clip's end so that
        // playback runs back to the start.
        if( Math.Abs( animationState.speed - -1f ) < float.Epsilon ) {
            animationState.time = animationState.length;
        }

        AnimationObject.Play( _animName, _animation.Mode );
    }
}
