using System;

/// <summary>
/// An animation whose state is left after StateChangeOnBeat beats (the dance idles).
/// </summary>
[Serializable]
public class PlayableAnimationBeatDependent : PlayableAnimation
{
	public int StateChangeOnBeat = 2;
}
