/*
 * Pushes the player along a fixed unit direction toward the pull point while the player stays
 * inside this trigger, naming this object as the force source. It also raises the IsInPushStream
 * flag on enter and clears it on exit, or on disable if the player is still inside.
 */
using System;
using UnityEngine;



public class AddConstantForceToPlayer : MonoBehaviour
{

    [SerializeField]
    private Transform _pullPoint;

    private Vector3 _direction;

    private bool _active = false;
    
    [SerializeField]
    private float _forceMagnitude = 10;

    // Use this for initialization
    void Start()
    {
        _direction = (_pullPoint.position - transform.position);
        _direction.Normalize();
    }

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == PlayerInteractions.Instance.Player)
		{
			_active = true;
			Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInPushStream, true, this);
		}
	}

    void OnTriggerStay(Collider other)
    {

        if (!_pullPoint)
        {
            return;
        }

        if (other.gameObject == PlayerInteractions.Instance.Player)
        {
            // The force is the unit direction scaled by _forceMagnitude, so a magnitude of 10
            // gives a vector of length 10.
            PlayerInteractions.Instance.AddConstantForce(gameObject, (_direction *_forceMagnitude));
        }
    }

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject == PlayerInteractions.Instance.Player)
		{
			_active = false;
			Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInPushStream, false, this);
		}
	}

	void OnDisable()
	{
		// _active ensures the flag is cleared only when this stream raised it; the null check
		// allows for the polling station instance being absent.
		if(_active)
		{
			_active = false;
			if (Singleton<PlayerPollingStation>.Instance != null)
			{
				Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInPushStream, false, this);
			}
		}
	}
}
