/*
 * When triggered, stops the configured clip, looked up by its name, on the given Animation
 * component.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class StopAnimation : Action 
{
    [SerializeField]
    private PlayableAnimation _animation;
    
    [SerializeField] 
    private Animation _animationObject;

    public override void Trigger()
    {
        _animationObject.Stop(_animation.AnimationClip.name);
    }
}
