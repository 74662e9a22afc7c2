using System;
using UnityEngine;

/// <summary>
/// A clip as the game plays it on an Animation: the clip (whose name is the state's name), the
/// speed and layer its state gets, and the play mode.
/// </summary>
[Serializable]
public class PlayableAnimation
{
	public AnimationClip AnimationClip;
	public float Speed = 1f;
	public int Layer;
	public PlayMode Mode = PlayMode.StopSameLayer;

	public string Name
	{
		get { return AnimationClip.name; }
	}
}
