// The game's own wander steering (missing from the first commit), written from SoldierStateWanderFree, SteerForWallAviodance and SteerForTetherObjectCenter.
using UnityEngine;

/// <summary>
/// Reynolds' wander on the ground plane: a target on a circle ahead of the vehicle is nudged at
/// random each step and the vehicle steers toward it. MoveStraight holds the target dead ahead
/// for a while.
/// </summary>
public class SteerForWanderReynolds : Steering
{
    [SerializeField]
    private float _wanderDistance = 2f;

    [SerializeField]
    private float _wanderRadius = 1f;

    /// <summary>
    /// How far the target may move on the circle per second.
    /// </summary>
    [SerializeField]
    private float _wanderJitter = 4f;

    private Vector3 _wanderTarget;

    private float _moveStraightTime;

    protected override void Start()
    {
        base.Start();
        _wanderTarget = Vector3.forward * _wanderRadius;
    }

    public void MoveStraight(float time)
    {
        _moveStraightTime = time;
        _wanderTarget = Vector3.forward * _wanderRadius;
    }

    protected override Vector3 CalculateForce()
    {
        if (_moveStraightTime > 0)
        {
            _moveStraightTime -= Time.deltaTime;
        }
        else
        {
            float jitter = _wanderJitter * Time.deltaTime;
            _wanderTarget += new Vector3(Random.Range(-1f, 1f) * jitter, 0, Random.Range(-1f, 1f) * jitter);
            // Back onto the circle; a target nudged onto the centre restarts straight ahead.
            _wanderTarget = _wanderTarget == Vector3.zero ? Vector3.forward * _wanderRadius : _wanderTarget.normalized * _wanderRadius;
        }
        Vector3 local = _wanderTarget + Vector3.forward * _wanderDistance;
        Vector3 force = transform.rotation * local;
        force.y = 0;
        return force;
    }
}
