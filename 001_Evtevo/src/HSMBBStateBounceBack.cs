/*
 * Knocks the player back along the polled bounce-back normal. On entry it cancels touch tap
 * movement, faces opposite the normal, and sets a launch velocity and drag curve. These values
 * come from CollisionDetectionBB when the override flag is set, and from this state's fields
 * otherwise. Each frame it adds to the execution time and applies external force. Two fixed
 * updates after entry, the IsBullet player value is cleared.
 */
using UnityEngine;
using System.Collections;

public class HSMBBStateBounceBack : HSMBBStateBase<HSMBBStateBounceBack> {
    public float StateExecutionTime {
        get {
            return _stateExecutionTime;
        }
    }
    public float BounceBackVelocity {
        get {
            return _bounceBackVelocity;
        }
    }
    [SerializeField]
    private float _bounceBackVelocity;
    [SerializeField]
    private AnimationCurve _dragForce = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));

    private float _stateExecutionTime;

    protected override void Enter() {
        base.Enter();

        if (InputDeviceManager.IsTouch)
            Singleton<TouchInputManager>.Instance.CancelTapMovement();

        _stateExecutionTime = 0;

        Vector3 bounceBackDirection = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.BounceBackNormal, this);
        // The facing is the negated normal while the launch runs along the normal, so the player
        // moves backward relative to its facing.
        BB_Vehicle.Instance.SetOrientation(-bounceBackDirection);

        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.OverrideBounceBackValues, this)) {
            BB_Vehicle.Instance.SetInputJumpVelocity(bounceBackDirection.normalized, CollisionDetectionBB.Instance.BounceBackVelocity);
            Singleton<ForceManager>.Instance.AddDragForce(this.gameObject, CollisionDetectionBB.Instance.DragForce);
        }
        else {
            BB_Vehicle.Instance.SetInputJumpVelocity(bounceBackDirection.normalized, BounceBackVelocity);
            Singleton<ForceManager>.Instance.AddDragForce(this.gameObject, _dragForce);
        }

        StartCoroutine(ResetBullet());
    }

    protected override void Execute() {
        base.Execute();

        _stateExecutionTime = StateExecutionTime + Time.deltaTime;

        BB_Vehicle.Instance.ApplyExternalForce();
    }

    private IEnumerator ResetBullet() {
        // IsBullet stays set through the next two fixed updates before it is cleared.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsBullet, false, this);
    }
}
