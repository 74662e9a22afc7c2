/*
 * Queues a configured animation clip on an Animation component when triggered, so it starts only
 * after other playing clips complete.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlayQueuedAnimation : Action 
{
    [SerializeField] 
    private PlayableAnimation _animation;
    
    [SerializeField] 
    private Animation _animationObject;

    private void Reset()
    {
        // Reset is Unity's editor callback, so the target defaults to the Animation on this same
        // object when the component is added.
        _animationObject = gameObject.animation;
    }

    public override void Trigger()
    {
		if (_animationObject != null)
		{
			_animationObject.PlayQueued(_animation.AnimationClip.name, QueueMode.CompleteOthers, _animation.Mode);	
		}
    }
}
