/*
 * Trigger action that plays audio effects at a volume set by the player's distance from this
 * object: full inside _minDistance, silent beyond _maxDistance, and eased in between. It plays
 * either every effect or one drawn from a RandomBucket. When selected, it draws both radii as
 * gizmos.
 */
using Managers;
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlaySoundEffectDistanceVolume : Action
{
	[SerializeField]
	private int _minDistance = 10;

	[SerializeField]
	private int _maxDistance = 30;

	[SerializeField]
	private AudioEffect[] _effects;

	[SerializeField]
	private bool _random;

	[SerializeField]
	private EaseType _fadeType = EaseType.Linear;

	private RandomBucket _randomBucket;

	private void Start()
	{
		if ( _random )
		{
			// The bucket holds each effect index three times and hands them out without
			// replacement before refilling.
			_randomBucket = new RandomBucket( 0, _effects.Length, 3 );
		}
	}

	public override void Trigger()
	{
		var d = Vector3.Distance( PlayerInteractions.Instance.Player.transform.position, transform.position );
		// t is how far inside the outer radius the player is, and c is the width of the fade band.
		// Example: with min 10, max 30 and distance 20, t is 10 and c is 20, so linear volume is
		// 0.5 and quadratic is 0.25.
		var t = _maxDistance - d;
		var c = _maxDistance - _minDistance;

		//at maxDistance, vol 0
		//at minDistance, vol 1
		var vol = Ease( _fadeType, t, c, 1, 0 );

		if ( _random )
		{
			AudioSequencer.Instance.PlayEffect( _effects[_randomBucket.Next], vol );
		}
		else
		{
			foreach ( var effect in _effects )
			{
				AudioSequencer.Instance.PlayEffect( effect, vol );
			}
		}
	}


	protected float Ease(EaseType type, float t, float d, float c = 1f, float b = 0f)
	{
		// A negative t (player beyond _maxDistance) becomes 0. The final clamp caps volume at 1
		// inside _minDistance. An EaseType not listed leaves the result at 0.
		if (t < 0f)
		{
			t = 0f;
		}
		var result = 0f;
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

	private float EaseLinear(float t, float d, float c = 1f, float b = 0f)
	{
		t /= d;
		return c * t + b;
	}

	private float EaseQuadratic(float t, float d, float c = 1f, float b = 0f)
	{
		t /= d;
		return c * t * t + b;
	}

	private float EaseCubic(float t, float d, float c = 1f, float b = 0f)
	{
		t /= d;
		return c * t * t * t + b;
	}

	private float EaseQuartic(float t, float d, float c = 1f, float b = 0f)
	{
		t /= d;
		return c * t * t * t * t + b;
	}
	protected void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, _minDistance);
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, _maxDistance);

    }
}
