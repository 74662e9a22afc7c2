using System;

/// <summary>
/// A normal punch animation with the swoosh shown for each facing side.
/// </summary>
[Serializable]
public class PlayableAnimationStandardPunches : PlayableAnimation
{
	public SwooshEffect SwooshEffectLeft = new SwooshEffect();
	public SwooshEffect SwooshEffectRight = new SwooshEffect();
}
