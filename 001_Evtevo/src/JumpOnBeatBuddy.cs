/*
 * Trigger action that moves its object straight toward a target, by default the player's
 * Beatbuddy, while facing it. Start disables the component, so Update runs only after Trigger. On
 * reaching the target distance it fires the optional reached object, turns the NavMeshAgent back
 * on and disables itself again.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class JumpOnBeatBuddy : Action
{
	[SerializeField]
	private GameObject _target;

	[SerializeField]
	private float _targetDistance;

	[SerializeField]
	private GameObject _onBeatBuddyReached;

	[SerializeField]
	private float _jumpSpeed = 12f;

	private NavMeshAgent _navMeshAgent;

	private void Start()
	{
		if (_target == null)
		{
			_target = PlayerInteractions.Instance.Beatbuddy;
		}
		_navMeshAgent = GetComponent<NavMeshAgent>();
		base.enabled = false;
	}

	public override void Trigger()
	{
		// Turned off so the agent does not steer the object while Update moves the transform
		// directly.
		_navMeshAgent.enabled = false;
		base.enabled = true;
	}

	private void Update()
	{
		if (Vector3.Distance(_target.transform.position, base.transform.position) <= _targetDistance)
		{
			if (_onBeatBuddyReached != null)
			{
				_onBeatBuddyReached.Trigger(this);
			}
			_navMeshAgent.enabled = true;
			base.enabled = false;
		}
		else
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, _target.transform.position, _jumpSpeed * Time.deltaTime);
			base.transform.LookAt(_target.transform);
		}
	}
}
