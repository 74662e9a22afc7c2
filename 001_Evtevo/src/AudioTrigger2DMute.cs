/*
 * Mutes its tracks instead of fading them: entering through the front starts them at volume 0 and
 * mutes them for this trigger, and leaving through the front stops them when _stopTracksOnExit is
 * set. It uses the PlayerTrigger layer, which is set after base Start assigns AudioTrigger. It
 * does nothing while a collider stays, or for entries and exits from behind.
 */
using TouchScript;
using UnityEngine;

public class AudioTrigger2DMute : AudioTrigger2D
{
	protected override void Start()
	{
		base.Start();
		gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
	}

	protected override void OnTriggerEnter(Collider other )
	{
		if (enabled)
		{
			Transform otherTr;
			if (!_cache.TryGetValue(other, out otherTr))
			{
				otherTr = other.transform;
				_cache.Add(other, other.transform);
			}

			SetTriggerRelativePositionOf(otherTr);
			if (_trPosition == TrPosition.Infront)
			{
				AudioSequencer.Instance.Play(_tracks, this, 0);
				AudioSequencer.Instance.Mute(this, _tracks);
				AudioSequencer.Instance.SetVolume(_tracks, 0, 1000f);
			}
		}
	}

	protected override void UpdateVolume(Transform transform1)
    {
        
    }

    protected override void OnTriggerExit(Collider other)
    {
	    if (enabled)
	    {
		    Transform otherTr;
		    if (!_cache.TryGetValue(other, out otherTr))
		    {
			    otherTr = other.transform;
			    _cache.Add(other, other.transform);
		    }

		    SetTriggerRelativePositionOf(otherTr);
		    if (_trPosition == TrPosition.Infront)
		    {
			    if (_stopTracksOnExit)
				    AudioSequencer.Instance.Stop(_tracks, this);
		    }
	    }
    }
}
