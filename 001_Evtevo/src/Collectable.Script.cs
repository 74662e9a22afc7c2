/*
 * A trigger action that toggles between picked up and dropped, calling PlayerInteractions to start
 * or stop carrying it. While picked up, Update moves it onto the player's Beatbuddy object each
 * frame. Collected fires the _onCollected triggers.
 */
using UnityEngine;

public class Collectable : Evtevo.TriggerSystem.Action, IPickupable
{
	public Vector3 LastPosition { get; private set; }

	[SerializeField]
	private GameObject _onCollected;

	protected bool _pickedUp;
	private GameObject _beatBuddy;

	private void Update()
	{
		if (_pickedUp)
		{
			// This is the position before this frame's snap.
			LastPosition = transform.position;
			transform.position = _beatBuddy.transform.position;
		}
	}

	public override void Trigger()
	{
		if (!_pickedUp)
		{
			PickUp();
		}
		else
		{
			Drop();
		}
	}

	public void Collected()
	{
		TriggerUtility.Trigger(_onCollected, this);
	}

	protected virtual void Start()
	{
		_beatBuddy = PlayerInteractions.Instance.Beatbuddy;
	}

	protected virtual void PickUp()
	{
		_pickedUp = true;
		PlayerInteractions.Instance.StartCarryingPickup(this);
	}

	protected virtual void Drop()
	{
		_pickedUp = false;
		PlayerInteractions.Instance.StopCarryingPickup();
	}

	public void ForceDrop()
	{
		Drop();
	}

	public void MoveUpdate()
	{
		// nothing really
	}
}
