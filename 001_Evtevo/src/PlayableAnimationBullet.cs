using System;

/// <summary>
/// A bullet flight animation; BackForward ones are played aligned left whatever the direction.
/// </summary>
[Serializable]
public class PlayableAnimationBullet : PlayableAnimation
{
	public bool BackForward;
}
