// The game's own blower (missing from the first commit), written from PlayerPortalOut.
using UnityEngine;

/// <summary>
/// A creature that swallows the player at a portal entry and spits them out at its exits; its
/// track tells whether it is alive (playing) and its animation shows the spit-out.
/// </summary>
public class Blower : MonoBehaviour
{
    [SerializeField]
    private AudioTrack _track;

    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private AnimationClip _spitOutAnimation;

    public AudioTrack Track
    {
        get
        {
            return _track;
        }
    }

    public void PlaySpitOutAnimation()
    {
        if (_animation != null && _spitOutAnimation != null)
        {
            _animation.Play(_spitOutAnimation.name, PlayMode.StopAll);
        }
    }
}
