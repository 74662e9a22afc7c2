using System;

/// <summary>
/// An animation whose state is left after StateChangeTime seconds (combo and dash punches), with
/// the swoosh shown for each facing side.
/// </summary>
[Serializable]
public class PlayableAnimationTimeDependent : PlayableAnimation
{
	public float StateChangeTime;
	public SwooshEffect SwooshEffectLeft = new SwooshEffect();
	public SwooshEffect SwooshEffectRight = new SwooshEffect();
}
