/*
 * Keeps the base camera behaviour and sets StateFinished once the main camera is within
 * _arrivedRadius of the player in the XZ plane. The flag is reset on each Enter.
 */
using UnityEngine;

public class HSMCameraStateGoBackToPlayer : HSMCameraStateBase<HSMCameraStateGoBackToPlayer>
{
	private bool _stateFinished;

	[SerializeField]
	private int _arrivedRadius = 3;

	public bool StateFinished => _stateFinished;

	protected override void Enter()
	{
		base.Enter();
		_stateFinished = false;
	}

	protected override void Execute()
	{
		base.Execute();
		if (Vector2.Distance(new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.z), new Vector2(PlayerInteractions.Instance.Player.transform.position.x, PlayerInteractions.Instance.Player.transform.position.z)) < (float)_arrivedRadius)
		{
			_stateFinished = true;
		}
	}
}
