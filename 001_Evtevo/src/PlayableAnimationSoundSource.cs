using System;

/// <summary>
/// The sound source's carry animation: its speed runs from Speed up to MaxSpeed with the player's
/// speed.
/// </summary>
[Serializable]
public class PlayableAnimationSoundSource : PlayableAnimation
{
	public float MaxSpeed = 1f;
}
