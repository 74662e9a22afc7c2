/*
 * When activated, this singleton enables its collider and makes physics ignore collisions between
 * the Player and AudioTrigger layers. When deactivated, it waits until the player comes within
 * _playerNearDistance before disabling the collider and restoring those collisions.
 */
using UnityEngine;

public class CameraFakeAudioTrigger : Singleton<CameraFakeAudioTrigger>
{
	#region Inspector

	[SerializeField]
	private float _playerNearDistance = 5f;

	#endregion

	private bool _backWhenNear;

	private int _playerLayer;
	private int _audiotriggerLayer;

	void Start()
	{
		_playerLayer = LayerMask.NameToLayer("Player");
		_audiotriggerLayer = LayerMask.NameToLayer("AudioTrigger");
	}

	public void SetFakeObjectActive(bool active)
	{
		if (active)
		{
			_backWhenNear = false;
			collider.enabled = true;
			Physics.IgnoreLayerCollision(_playerLayer, _audiotriggerLayer, true);
		}
		else
		{
			// Deactivation is deferred here; Update finishes it.
			_backWhenNear = true;
		}
	}

	void Update()
	{
		if (_backWhenNear)
		{
			if (Vector3.Distance(PlayerInteractions.Instance.Player.transform.position, transform.position) < _playerNearDistance)
			{
				_backWhenNear = false;
				collider.enabled = false;
				Physics.IgnoreLayerCollision(_playerLayer, _audiotriggerLayer, false);
			}
		}
	}
}
