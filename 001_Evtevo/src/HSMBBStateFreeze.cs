/*
 * A freeze state. It sets the idle turn rate, may tilt the vehicle off straight-up, and can move
 * the player object onto a "PlayerFrozen" layer. Leaving the state or disabling the component puts
 * it back on "Player".
 */
using UnityEngine;

[System.Serializable]
public class HSMBBStateFreeze : HSMBBStateBase<HSMBBStateFreeze> {
	private int _layerPlayerNormal;
	private int _layerPlayerFrozen;

	[SerializeField] private float _maxDegreesDelta = 100f;


	public override void Start() {
		base.Start();

		// Layer indices are looked up once at start. NameToLayer returns -1 when a layer name does
		// not exist.
		_layerPlayerNormal = LayerMask.NameToLayer("Player");
		_layerPlayerFrozen = LayerMask.NameToLayer("PlayerFrozen");
	}

	protected override void Enter() {
		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.MaxDegreesDeltaIdle, _maxDegreesDelta, this);

		base.Enter();

		float currentOrientation = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
		if(Mathf.Abs(Mathf.DeltaAngle(currentOrientation, 90)) < 7.5f) {
			BB_Vehicle.Instance.SetOrientation(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this) ? new Vector2(0.1f, -1f).normalized : new Vector2(-0.1f, -1f).normalized);
		}

		// The layer is changed only when FreezeCollidersOff is set. The collider is disabled
		// around the change and then returned to its earlier enabled state.
		if (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.FreezeCollidersOff, this)) {
			bool isEnabled = PlayerInteractions.Instance.Beatbuddy.collider.enabled;
			PlayerInteractions.Instance.Beatbuddy.collider.enabled = false;
			PlayerInteractions.Instance.Beatbuddy.layer = _layerPlayerFrozen;
			PlayerInteractions.Instance.Beatbuddy.collider.enabled = isEnabled;
		}
	}

	protected override void Execute() {
		base.Execute();

		BB_Vehicle.Instance.AdjustOrientation(Vector3.forward, _maxDegreesDelta);
	}

	/// <summary>
	/// Also restores the normal layer, so a component disabled mid-freeze does not leave the player
	/// on the frozen layer.
	/// </summary>
	public override void OnDisable() {
		PlayerInteractions.Instance.Beatbuddy.layer = _layerPlayerNormal;
		base.OnDisable();
	}

	protected override void Exit() {
		base.Exit();

		PlayerInteractions.Instance.Beatbuddy.layer = _layerPlayerNormal;
	}
}
