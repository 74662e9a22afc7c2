// The game's own bubble emitter base (missing from the first commit), written from BubbleSource, DirectedBubble and the two emitters.
using System;
using UnityEngine;

/// <summary>
/// The settings of one way a BubbleSource emits: the bubble prefab it pools, and whether a bubble
/// may hurt the player now.
/// </summary>
[Serializable]
public class BubbleEmitter
{
    [SerializeField] public Bubble Bubble;

    /// <summary>
    /// With no limit of its own, every touch of a dangerous bubble counts.
    /// </summary>
    public virtual bool AllowDamage()
    {
        return true;
    }
}
