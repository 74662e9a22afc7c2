/*
 * Blends a configured clip toward _targetWeight over _fadeLength seconds when triggered,
 * restarting it with the clip's speed and layer. Start limits the clip to the listed root bones,
 * if any, by adding them once as mixing transforms.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class PlayBlendAnimation : Action {
    [SerializeField]
    private PlayableAnimation _animation;

    [SerializeField]
    private float _fadeLength;

    [SerializeField]
    private Animation _animationObject;

    [SerializeField]
    private List<Transform> _optionalAnimationRootBones;

    private string _animationName;

    [SerializeField]
    private float _targetWeight = 1;

    public Animation AnimationObject {
        get {
            return _animationObject;
        }
        set {
            _animationObject = value;
        }
    }

    private void Start() {
        _animationName = _animation.AnimationClip.name;
        var animationState = AnimationObject[_animationName];

        // Each bone is added together with its children; an empty list leaves the state animating
        // every transform.
        for( int index = 0; index < _optionalAnimationRootBones.Count; index++ ) {
            var rootBone = _optionalAnimationRootBones[index];
            animationState.AddMixingTransform( rootBone );
        }
    }

    private void Reset() {
        AnimationObject = gameObject.animation;
    }

    public override void Trigger() {
        if( AnimationObject == null ) {
            return;
        }

        // Handles a Trigger that arrives before Start has cached the name.
        if( string.IsNullOrEmpty( _animationName ) ) {
            _animationName = _animation.AnimationClip.name;
        }

        AnimationObject.Stop( _animationName );
        var animationState = AnimationObject[_animationName];
        animationState.speed = _animation.Speed;
        animationState.layer = _animation.Layer;

        // A speed of exactly -1 starts from the clip's end, so the blended clip plays in reverse.
        if( Math.Abs( animationState.speed - -1f ) < float.Epsilon ) {
            animationState.time = animationState.length;
        }

        AnimationObject.Blend( _animationName, _targetWeight, _fadeLength );
    }
}
