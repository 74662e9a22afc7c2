/*
 * Reports whether the player is inside this trigger volume. It tracks the collider that entered
 * and clears the flag whenever the player is switched.
 */
using UnityEngine;

public class IsPlayerInsideCondition : Condition {
	[SerializeField]
	private bool _dontSetPlayerOnlyLayer = false;
	public bool IsInside {
		get { return _isInside; }
		set {
			_isInside = value;
		}
	}

	private void Awake() {
		if(!_dontSetPlayerOnlyLayer)
			gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
	}

	private void OnEnable() {
		// Hooks the player-switch event only 0.1 seconds after enable, not immediately.
		this.DelayExec(0.1f, () => {
			PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
		}, false, true);
	}

	private void OnDisable() {
		PlayerInteractions.Instance.PlayerSwitched -= InstanceOnPlayerSwitched;
	}

	private void InstanceOnPlayerSwitched() {
		_isInside = false;
	}

	private void OnTriggerEnter(Collider other) {
		if (other.gameObject == PlayerInteractions.Instance.Player) {
			_playerCollider = other;
			IsInside = true;
		}
	}

	private void OnTriggerExit(Collider other) {
		// Compares against the stored collider rather than the current player, so the collider
		// that entered still clears the flag when it leaves.
		if (other == _playerCollider) {
			IsInside = false;
		}
	}

	private bool _isInside = false;
	private Collider _playerCollider;

	public override bool Evaluate() {
		return IsInside;
	}
}
