using System;

/// <summary>
/// A success dance: it lasts AnimationDurationInBeats beats, is entered AnimationStartOffset
/// seconds past the beat, and TimeFactor (set at start) stretches it to that length.
/// </summary>
[Serializable]
public class PlayableAnimationSuccesfulDance : PlayableAnimationBeatDependent
{
	public float AnimationDurationInBeats = 2f;
	public float AnimationStartOffset = 0.4f;

	[NonSerialized]
	public float TimeFactor;
}
