/*
 * Base trigger-zone component that drives the volume of a set of AudioSequencer tracks as a
 * collider enters, stays in and leaves the zone. Enter starts playback, Stay recomputes the
 * volume, and Exit stops or fades the tracks. Subclasses decide which side the collider is on
 * through SetTriggerRelativePositionOf, and how volume depends on distance through UpdateVolume.
 * Stay work is spread across frames: in Start each instance takes a slot from a shared static
 * counter and only updates on matching calls. A Collider-to-Transform cache saves repeated
 * transform lookups.
 */
using UnityEngine;
using System.Collections.Generic;
using TouchScript;
using System.Linq;
public class AudioTrigger : MonoBehaviour {
	
	public AudioTrack[] Tracks
	{
		get
		{
			return _tracks;
		}
		set
		{
			_tracks = value;
		}
	}
	
	public float Volume
	{
		get
		{
			return _volume;
		}
	}
	
	protected void OnEnable()
	{
		// Later enables re-run Start so the trigger takes a new frame slot. The first enable is
		// skipped when FirstTimeOnEnableCall reports it, because Unity calls Start itself then.
		if (this.FirstTimeOnEnableCall())
			return;
		
		Start();
	}
	
	protected void OnDisable()
	{
		
	}
	
	protected float Ease(EaseType type, float t, float d, float c = 1, float b = 0)
	{
		// Negative times are treated as 0 and the result is clamped to [0,1]. For example,
		// Quadratic with t=5 and d=10 gives 0.25, and an unlisted ease type yields 0.
		if (t < 0)
			t = 0;
		
		float result = 0;
		switch (type)
		{
			case EaseType.Linear:
				result = EaseLinear(t, d, c, b);
				break;
			case EaseType.Quadratic:
				result = EaseQuadratic(t, d, c, b);
				break;
			case EaseType.Cubic:
				result = EaseCubic(t, d, c, b);
				break;
			case EaseType.Quartic:
				result = EaseQuartic(t, d, c, b);
				break;
		}
		return Mathf.Clamp01(result);
	}
	
	float EaseLinear(float t,float d, float c = 1, float b = 0)
	{
		
		t /= d;
		return c*t+b;
	}
	
	float EaseQuadratic(float t,float d,float c = 1,float b = 0)
	{
		t /= d;
		return c*t*t + b;
	}

	float EaseCubic(float t,float d,float c = 1,float b = 0)
	{
		t /= d;
		return c*t*t*t + b;
	}
	
	float EaseQuartic(float t,float d,float c = 1,float b = 0)
	{
		t /= d;
		return c*t*t*t*t + b;
	}
	
	protected virtual void OnTriggerEnter(Collider other )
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
			if (_trPosition == TrPosition.Infront || _trPosition == TrPosition.Any)
			{
				// In dynamic mode each track fades from its current volume (stored as
				// DynamicMinVolume) up to _maxVolume. A null track ends the handler before Play is
				// called.
				if (_dynamic)
					foreach (var t in _tracks)
					{
	                    if (t == null)
		                    return;

	                    t.DynamicMaxVolume = _maxVolume;
						t.DynamicMinVolume = t.GetVolume();
					}
				AudioSequencer.Instance.Play(_tracks, this);
				if (_unmuteOnEnter)
					AudioSequencer.Instance.Unmute(this, _tracks);
			}
			// Entering from behind only reverses the range: the track fades from its current
			// volume down to _minVolume, and nothing is played.
			if (_trPosition == TrPosition.Behind)
				if (_dynamic)
					foreach (var t in _tracks)
					{
	                    if (t == null)
		                    return;
						t.DynamicMaxVolume = t.GetVolume();
						t.DynamicMinVolume = _minVolume;
					}
    	}		

	}
	
	protected virtual void OnTriggerStay(Collider other )
	{
		if (enabled)
		{
			// Only one of every DistributeToFrames + 1 calls does work. _currentFrame cycles
			// through 0..7, and the update runs when it equals this instance's slot.
			if (_currentFrame != _triggerOnFrame)
			{
				_currentFrame ++;
				if (_currentFrame > DistributeToFrames)
					_currentFrame = 0;
				
				return;
			}
			
			Transform otherTr;
			if (!_cache.TryGetValue(other, out otherTr))
			{
				otherTr = other.transform;
				_cache.Add(other, other.transform);
			}

			SetTriggerRelativePositionOf(otherTr);
			if (_trPosition == TrPosition.Infront || _trPosition == TrPosition.Any)
				UpdateVolume(otherTr);
			
			_currentFrame ++;
			if (_currentFrame > DistributeToFrames)
				_currentFrame = 0;
		}		
		
	}
	
	protected virtual void OnTriggerExit(Collider other )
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
			if (_trPosition == TrPosition.Infront || _trPosition == TrPosition.Any)
			{
				if (_stopTracksOnExit)
				{    
					AudioSequencer.Instance.Stop(_tracks, this);
				}
                else
                {
					// Leaving through the front resets the drawn distance to the far edge and
					// fades to the lower end of the range. Here 1000 is passed where UpdateVolume
					// passes the current distance.
					_currentDistance = _maxDistance;
					if (AudioSequencer.Instance != null)
					{
						if (!_dynamic)
							AudioSequencer.Instance.SetVolume(_tracks, _minVolume, 1000);
                        else
                            foreach (var t in _tracks)
                            {
	                            if (t == null)
		                            return;
	                            AudioSequencer.Instance.SetVolume(t, Mathf.Min(t.DynamicMinVolume, t.DynamicMaxVolume), 1000);
                            }
					
					}
                }
            }
			else if (_trPosition == TrPosition.Behind)
			{
				// Leaving from behind sets the distance to 0 and the volume to the upper end of
				// the range.
				_currentDistance = 0;
				if (AudioSequencer.Instance != null)
				{
					if (!_dynamic)
						AudioSequencer.Instance.SetVolume(_tracks, _maxVolume, 1000);
                    else
                        foreach (var t in _tracks)
                        {
                            if (t == null)
	                            return;
                            AudioSequencer.Instance.SetVolume(t, Mathf.Max(t.DynamicMinVolume, t.DynamicMaxVolume), 1000);
                        }
				
				}
					
            }
        }
	}
	
	protected virtual void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("AudioTrigger");
		// Slots are handed out round-robin: the first trigger to start gets 0, the eighth gets 7,
		// and the ninth wraps back to 0.
		_triggerOnFrame = _initCurrentFrame;
		++_initCurrentFrame;
		if (_initCurrentFrame > DistributeToFrames)
			_initCurrentFrame = 0;
	}

	[SerializeField] protected EaseType _fadeType;
	[SerializeField] protected int _maxDistance = 20;
	[SerializeField] protected AudioTrack[] _tracks;
	[SerializeField] protected bool _stopTracksOnExit;
	[SerializeField] private bool _unmuteOnEnter;
	[SerializeField] [RangeAttribute(0f,1f)] protected float _minVolume;
	[SerializeField] [RangeAttribute(0f,1f)] protected float _maxVolume = 1f;
	[SerializeField] protected bool _dynamic;
    /// <summary>
    /// -1 means no distance has been measured yet; the gizmo code replaces negative values with the
    /// maximum distance.
    /// </summary>
    protected float _currentDistance = -1;
	public const int DistributeToFrames= 7;
    private int _triggerOnFrame;
	/// <summary>
	/// static variable in this context is bad, but speed is important and we know that no critical race condition is possible here
	/// </summary>
	private static int _initCurrentFrame = 0;
	private int _currentFrame;
	
	protected float _tempDotResult;
	protected TrPosition _trPosition;
	
	protected float _volume;
	
	protected Dictionary<Collider, Transform> _cache = new Dictionary<Collider, Transform>();
	
	protected virtual void UpdateVolume(Transform transform1)
	{
		
	}

    protected virtual void SetTriggerRelativePositionOf(Transform other)
    {

    }
}
