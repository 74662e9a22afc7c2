/*
 * While dialog is active, moves the player toward a polled dialog position at 5 units per second
 * and stops once within 0.1 of it. Exit resets that position to zero so a later dialog starts with
 * no position unless one is set again.
 */
using UnityEngine;

public class HSMBMStateDialog : HSMBMStateBase<HSMBMStateDialog>
{
	private bool _moveToOverriddenPosition;
	private Vector3 _overridePlayerPosition;

	protected override void Enter()
	{
		base.Enter();
		_moveToOverriddenPosition = false;
		_overridePlayerPosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.DialogPlayerPosition, this);
		// Vector3.zero means no position was requested, so the player is left where it stands.
		if (_overridePlayerPosition != Vector3.zero)
		{
			_moveToOverriddenPosition = true;
		}
	}

	protected override void Execute()
	{
		base.Execute();
		if (_moveToOverriddenPosition)
		{
			PlayerInteractions.Instance.Player.transform.position = Vector3.MoveTowards(PlayerInteractions.Instance.Player.transform.position, _overridePlayerPosition, 5f * Time.deltaTime);
			if (Vector3.Distance(_overridePlayerPosition, PlayerInteractions.Instance.Player.transform.position) <= 0.1f)
			{
				_moveToOverriddenPosition = false;
			}
		}
	}

	protected override void Exit()
	{
		base.Exit();
		Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.DialogPlayerPosition, Vector3.zero, this);
	}
}
