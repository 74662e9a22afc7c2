/*
 * Runs a pickup through three states held in _state: it waits out a spawn delay, waits until the
 * player's polled position comes within range, then homes in on a point ahead of the player until
 * the player's position falls inside its collider. FixedUpdate drives these states, and subclasses
 * supply the pickup effect through OnCollected. SetSpawned makes checkpoint reloads destroy the
 * object, and OnDestroy removes that subscription again.
 */
using System;
using UnityEngine;

public abstract class CollectableBase : MonoBehaviour
{
    [SerializeField] protected GameObject _onCollect;
    [SerializeField] private bool _enablePlayerFindBehaviour = true;
    /// <summary>
    /// Counted down in place during the Spawn state, so the serialized value is used up and never
    /// restored.
    /// </summary>
    [SerializeField] private float _spawnTime = 1f;
    [SerializeField] private float _goToPlayerDistance = 5f;
    /// <summary>
    /// Starting chase speed, raised by one on each physics step while pursuing.
    /// </summary>
    [SerializeField] private int _startPursuitVelocity = 10;
    private CollectableState _state;
    protected bool _spawned;

    protected virtual void Start()
    {
        ChangeState(CollectableState.Spawn);
    }

    public void SetSpawned()
    {
        CheckpointManager.Instance.CheckpointLoaded += InstanceOnCheckpointLoaded;
        _spawned = true;
    }

    private void InstanceOnCheckpointLoaded()
    {
        Destroy(gameObject);
    }

    protected virtual void OnDestroy()
    {
        if (CheckpointManager.Instance != null)
        {
            CheckpointManager.Instance.CheckpointLoaded -= InstanceOnCheckpointLoaded;
        }
    }

    protected virtual void FixedUpdate()
    {
        // When disabled nothing below runs, not even the spawn countdown, so the object stays in
        // the Spawn state.
        if (!_enablePlayerFindBehaviour)
            return;

        switch (_state)
        {

            case CollectableState.Spawn:
                if ((_spawnTime -= Time.deltaTime) < 0f)
                {
                    ChangeState(CollectableState.LookForPlayer);
                }

                break;
            case CollectableState.LookForPlayer:
                //check if player is close
                if (Vector3.Distance(transform.position, PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this)) < _goToPlayerDistance)
                {
                    ChangeState(CollectableState.GoToPlayer);
                    // Switching to a trigger stops the pickup from physically pushing against the
                    // player, so its bounds can reach the player's position.
                    collider.isTrigger = true;
                }

                break;
            case CollectableState.GoToPlayer:
                //goto player
                var playerPosition = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
                var direction = CalculatePlayerFuturePosition(playerPosition) - rigidbody.position;
                // Post-increment uses the current speed and then raises it, so the desired speed
                // goes 10, 11, 12 on successive steps.
                var desiredVelocity = direction.normalized*(_startPursuitVelocity++);
                // Pushing by the difference steers the body toward the desired velocity instead of
                // adding to whatever velocity it already has.
                var velocityChange = desiredVelocity - rigidbody.velocity;
                rigidbody.AddForce(velocityChange);

                if (collider.bounds.Contains(playerPosition))
                {
                    TriggerUtility.Trigger(_onCollect, this);
                    OnCollected();
                    Destroy(gameObject);
                }

                break;
        }
    }

    private Vector3 CalculatePlayerFuturePosition(Vector3 playerPosition)
    {
        var playerVelocity = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Velocity, this);
        var playerDir = playerPosition - rigidbody.position;
        // This estimates the time to meet as distance over combined speed: 4 units at speeds 3 and
        // 5 gives 0.5, so a player moving at (0,0,4) is aimed at 2 units ahead. The value is
        // capped at 2 on the next line.
        var maxDistanceTotravelInFrame = playerDir.magnitude/(rigidbody.velocity.magnitude + playerVelocity.magnitude);
        maxDistanceTotravelInFrame = Mathf.Min(2f, maxDistanceTotravelInFrame);
        var positionInFuture = playerPosition + playerVelocity * maxDistanceTotravelInFrame;
        return positionInFuture;
    }

    public void AddImpulse(float power, Vector3 direction = default(Vector3))
    {
        if (direction == default(Vector3))
        {
            direction = UnityEngine.Random.insideUnitSphere;
            // The direction is flattened to the horizontal plane and not renormalized, so the
            // impulse can be weaker than power.
            direction.y = 0f;
        }

        rigidbody.AddForce(power*direction, ForceMode.Impulse);
    }

    protected void ChangeState(CollectableState newState)
    {
        _state = newState;
    }

    protected abstract void OnCollected();

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(transform.position, _goToPlayerDistance);
    }
}
