/*
 * Steers the marine away from the player and then sideways around them. For the first
 * _timeMoveBackwards seconds, the wander target points from the player to the marine. After that
 * it swings to a perpendicular on a side picked at random on entry, and jitter is switched on.
 * Recalulate periodically turns that target into a NavMesh destination. Transitions read
 * StateExecutionTime to decide when to leave.
 */
using UnityEngine;

public class MarineStateRetarget : MarineStateBase
{
  enum MarineRetargetState { Back, Side }
  enum MarineRetargetDirection { Left, Right }

  #region Inspector fields

  [SerializeField]
  private float _wanderRadius = 3;

  [SerializeField]
  private float _wanderDistance = 3;

  [SerializeField]
  private float _wanderJitterMax = 1.25f;

  [SerializeField]
  private float _timeMoveBackwards = 2;
  private float _updateTargetTime = 0.1f;

  #endregion

  #region private fields

  private float _updateTargetTimeTemp;
  private Vector3 _wanderTarget;
  private Vector3 _targetWorld;
  private float _wanderJitter;
  private Vector3 _normal;
  private MarineRetargetState _state;
  private MarineRetargetDirection _direction;

  #endregion

  #region Properties

  public float StateExecutionTime { get; private set; }
  #endregion
  #region Functions

  public override void Start()
  {
    base.Start();
    _wanderTarget = Random.onUnitSphere;
    _targetWorld = transform.position;
  }

  protected override void Enter()
  {
    base.Enter();
    StateExecutionTime = 0;
    _updateTargetTimeTemp = 0;
    _wanderJitter = 0;

    // Each entry restarts in the backing-away phase. Jitter stays zero until the side phase, so
    // the retreat points straight away from the player.
    _state = MarineRetargetState.Back;

    if (Random.value > 0.5f)
      _direction = MarineRetargetDirection.Left;
    else
      _direction = MarineRetargetDirection.Right;
  }

  protected override void Execute()
  {
    base.Execute();
    StateExecutionTime += Time.deltaTime;
    Vector3 toTarget = Manager.transform.position - PlayerInteractions.Instance.Player.transform.position;

    switch (_state)
    {
      case MarineRetargetState.Back:
        _wanderTarget = toTarget;
        if (StateExecutionTime > _timeMoveBackwards)
        {
          _wanderJitter = _wanderJitterMax;
          _state = MarineRetargetState.Side;
        }
        break;
      case MarineRetargetState.Side:
        // Crossing the player-to-marine direction with up gives a horizontal vector at right
        // angles to it; negating it picks the other side.
        Vector3 cross = Vector3.Cross(toTarget.normalized, Vector3.up);
        if (_direction == MarineRetargetDirection.Left)
          _wanderTarget = cross;
        else
          _wanderTarget = -cross;
        break;

    }

    // RETARGET AGENT
    if ((_updateTargetTimeTemp -= Time.deltaTime) <= 0)
    {
      // The countdown is zeroed on entry, so the first Execute sets a destination at once. After
      // that the destination is refreshed every _updateTargetTime seconds.
      _updateTargetTimeTemp = _updateTargetTime;
      Recalulate();
    }
  }

  /// <summary>
  /// Adds jitter, flattens the target to the ground plane, rescales it to _wanderRadius, then adds
  /// _wanderDistance along the marine's facing. For example, radius 3, distance 3, facing +Z and a
  /// target of +X give a point 3 to the right and 3 ahead. The offset is applied to this
  /// component's position.
  /// </summary>
  private bool Recalulate()
  {
    _wanderTarget += Random.insideUnitSphere * _wanderJitter;
    _wanderTarget.y = 0;
    _wanderTarget = _wanderTarget.normalized * _wanderRadius;

    Vector3 localPos = _wanderTarget + Manager.transform.forward * _wanderDistance;
    _targetWorld = (transform.position + localPos);

    return Manager._agent.SetDestination(_targetWorld);
  }

  void OnDrawGizmosSelected()
  {
    // Draw a green circlegreen in the wander area if
    // the object's position is known.
    Gizmos.color = Color.green;

    if (Application.isPlaying)
    {
      Gizmos.DrawWireSphere(Manager.transform.position + Manager._agent.velocity.normalized * _wanderDistance, _wanderRadius);
      Gizmos.color = Color.yellow;
      Gizmos.DrawSphere(_targetWorld, 0.5f);
    }
  }

  #endregion
}
