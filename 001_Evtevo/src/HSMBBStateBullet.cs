/*
 * A bullet state. On entry it cancels tap movement, points the vehicle across its current travel
 * direction and clears the StartBullet request. Each Execute applies external force and clears
 * IsBullet once the polled Speed drops below the configured threshold. A per-frame timer counts up
 * while the state is entered and down while it is not.
 */
using UnityEngine;

[System.Serializable]
public class HSMBBStateBullet : HSMBBStateBase<HSMBBStateBullet> {
	[SerializeField] private float _bulletThresholdSpeed;

	private float _bulletTime;

	public float BulletTime { get { return _bulletTime; } }


	public override void Start() {
		base.Start();
		// Publishes the threshold once at start so other readers of the polled values can use the
		// same value this state compares against.
		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.BulletThreshholdSpeed, _bulletThresholdSpeed, this);
	}

	protected override void Enter() {
		// Update keeps counting down while the state is not entered, so the timer can be negative
		// here; clamping it means each stay starts counting from at least zero.
		if (_bulletTime < 0f) {
			_bulletTime = 0f;
		}

		base.Enter();

		if (InputDeviceManager.IsTouch) {
			TouchInputManager.Instance.CancelTapMovement();
		}


		Vector3 velocity = BB_Vehicle.Instance.GetVelocity();

		// Angle in degrees of the reversed velocity on the x-z plane, measured by Atan2 in the
		// range -180 to 180. For velocity (-1, 0, -1), Atan2(1, 1) gives 45.
		float diffAngle = Mathf.Atan2(-velocity.z, -velocity.x) * Mathf.Rad2Deg;

		// Angles in (-90, 90] are shifted by +90 and the rest by -90, so the 45 from the example
		// becomes an orientation of 135.
		if(diffAngle > -90 && diffAngle <= 90) {
			BB_Vehicle.Instance.SetOrientation(diffAngle + 90);
		} else {
			BB_Vehicle.Instance.SetOrientation(diffAngle - 90);
		}

		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.StartBullet, false, this);
	}

	void Update() {
		// Runs every frame whether or not the state is active: it adds deltaTime while entered and
		// subtracts it otherwise.
		_bulletTime += Time.deltaTime * (Entered ? 1 : -1);		
	}

	protected override void Execute() {
		base.Execute();

		if (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Speed, this) < _bulletThresholdSpeed) {
			PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsBullet, false, this);
		}

		BB_Vehicle.Instance.ApplyExternalForce();
	}


}
