/*
 * Pushes loose pickups inside this trigger toward a pull point every physics step, skipping the
 * pickup the player is carrying. Pickup and ForcePush are read from the collider itself and cached
 * per collider. When _disablePickupColliderWhilePush is set, a pushed body moves to the
 * FallingStones layer with gravity off, and OnTriggerExit restores the Default layer and gravity.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddConstantForceToPickUp : MonoBehaviour {

    [SerializeField]
    private Transform _pullPoint;

    [SerializeField]
    private bool _disablePickupColliderWhilePush;

    private Vector3 _direction;

    [SerializeField]
    private float _forceMagnitude = 10;

    /// <summary>
    /// Filled on first contact so later physics steps skip GetComponent; a missing component is
    /// stored as null and stays cached.
    /// </summary>
    private Dictionary<Collider, KeyValuePair<Pickup, ForcePush>> _cache = new Dictionary<Collider, KeyValuePair<Pickup, ForcePush>>();
    
    public Transform PullPoint
    {
        get { return _pullPoint; }
        set { _pullPoint = value; }
    }

	// Use this for initialization
	void Start () 
    {
        if (PullPoint != null)
        { 
        // Without a pull point, _direction stays Vector3.zero, and both trigger callbacks return
        // early.
        _direction = (PullPoint.position - transform.position);
        _direction.Normalize();
        }
        else
        {
            Debug.LogError("emnpty");
        }

	    if (_disablePickupColliderWhilePush)
	    {
	        gameObject.layer = LayerMask.NameToLayer("Default");
	    }
	}
    void OnTriggerExit(Collider other)
    {
        if (PullPoint == null)
            return;

        if (!_cache.ContainsKey(other))
        {
            _cache.Add(other, new KeyValuePair<Pickup, ForcePush>(other.GetComponent<Pickup>(), other.GetComponent<ForcePush>()));
        }

        var kp = _cache[other];


        // Carrying takes precedence, so the held pickup is never pushed and never has its layer or
        // gravity changed.
        if (Singleton<PlayerPollingStation>.Instance.CarriedPickup == kp.Key)
        {
            return;
        }
        
        var fp = kp.Value;

        if (!fp)
        {
            return;
        }

        if (_disablePickupColliderWhilePush)
        {
            // This undoes the layer and gravity changes made in OnTriggerStay.
            fp.gameObject.layer = LayerMask.NameToLayer("Default");
            fp.rigidbody.useGravity = true;
        }

    }
    void OnTriggerStay(Collider other)
    {

        if (!PullPoint)
        {
            return;
        }

		if (!_cache.ContainsKey(other))
		{
			_cache.Add(other, new KeyValuePair<Pickup, ForcePush>(other.GetComponent<Pickup>(), other.GetComponent<ForcePush>()));
		}

		var kp = _cache[other];


		if (Singleton<PlayerPollingStation>.Instance.CarriedPickup == kp.Key)
		{
			return;
		}
		
		var fp = kp.Value;

        if (!fp)
        {
            return;
        }
        
        fp.AddConstantForce(_direction, _forceMagnitude);

        if (_disablePickupColliderWhilePush)
        {
            fp.gameObject.layer = LayerMask.NameToLayer("FallingStones");
            fp.rigidbody.useGravity = false;
        }

    }
}
