/*
 * Drives idle movement in one of two modes chosen by Behavior. Area mode wanders toward a jittered
 * steering target around the marine; Path mode walks the agent through the Corners array. Start
 * enables the tether transition only for Area mode. Enter applies the unit's wander movement
 * settings and seeds the chosen mode, and Execute dispatches to that mode each tick. In Area mode,
 * a stalled agent triggers a turnaround guarded by _turnAroundActivated.
 */
using UnityEngine;

public class MarineStateWander : MarineStateBase
{
  public enum MarineStateWanderBehavior { Area, Path }
  enum PathDirection { Forward, Backward }

  [SerializeField]
  private float _updatePathTime = 0.1f;

  #region public fields

  #endregion

  #region private fields

  [HideInInspector]
  public float WanderRadius = 1;

  [HideInInspector]
  public float WanderDistance = 1;

  [HideInInspector]
  public float WanderJitter = 0.1f;

  [HideInInspector]
  public float TetherRadius;

  public bool _showGizmos;

  float updateTime = 0;
  Vector3 _wanderTarget;

  [HideInInspector]
  public Vector3 _targetWorld;

  bool _turnAroundActivated = true;

  [HideInInspector]
  public Vector3[] Corners;
  [HideInInspector]
  public bool PathClosed = true;
  int _cornerIndex;
  PathDirection _direction;
  public MarineStateWanderBehavior Behavior;

  #endregion

  #region functions

  public override void Start()
  {
    base.Start();
    _wanderTarget = Random.onUnitSphere;
    _targetWorld = transform.position;

    // Only area wandering is tethered. MarineTWanderReturn2 is enabled or disabled here, and it
    // checks its own enabled flag.
    if (Behavior == MarineStateWanderBehavior.Area)
      GetComponent<MarineTWanderReturn2>().enabled = true;
    else
      GetComponent<MarineTWanderReturn2>().enabled = false;

    _cornerIndex = 0;
    _direction = PathDirection.Forward;
  }

  protected override void Enter()
  {
    base.Enter();
    Manager.AdjustMovementValues(Manager.UnitSettings.WanderValues);

    // Zero means ExecuteArea sets a new destination on the first tick after entry.
    updateTime = 0;

    if (Behavior == MarineStateWanderBehavior.Area)
      EnterArea();
    else
      EnterPath();
  }

  protected override void Execute()
  {
    base.Execute();
    updateTime -= Time.fixedDeltaTime;

    if (Behavior == MarineStateWanderBehavior.Area)
      ExecuteArea();
    else
      ExecutePath();
  }

  private void EnterArea()
  {
    var r = Random.value;
    // Picks right, left or forward with roughly equal chances. For example, r = 0.5 falls in the
    // middle band and starts the target to the left.
    if (r > 0.66f)
      _wanderTarget = Manager.transform.right * WanderRadius;
    else if (r > 0.33f)
      _wanderTarget = -Manager.transform.right * WanderRadius;
    else
      _wanderTarget = Manager.transform.forward * WanderRadius;
  }

  private void ExecuteArea()
  {
    // RETARGET AGENT
    if (updateTime <= 0)
    {
      updateTime = _updatePathTime;
      Recalulate();
    }

    // When a computed path is partial or invalid, the target is reset to a pure sideways direction
    // and a new destination is requested at once, without waiting for the timer.
    if (!Manager._agent.pathPending)
      if (Manager._agent.pathStatus != NavMeshPathStatus.PathComplete)
      {
        if (Random.value > 0.5f)
          _wanderTarget = Manager.transform.right;
        else
          _wanderTarget = -Manager.transform.right;

        Recalulate();
      }

    // WALKING IN CIRCLES BUGFIX
    if (_turnAroundActivated)
      if (Manager._agent.velocity.magnitude < Manager._agent.desiredVelocity.magnitude * 0.2f)
      {
        // Fires when actual speed drops below a fifth of desired speed. The check is then switched
        // off until DelayExec calls SetBack, so it cannot repeat every tick.
        _turnAroundActivated = false;
        this.DelayExec(1, () => SetBack());

        // Zeroing x and z leaves only y, which Recalulate sets to zero, so the new heading comes
        // from the added jitter alone.
        var tmpV = Random.onUnitSphere;
        tmpV.x = tmpV.z = 0;

        _wanderTarget = tmpV;

        Recalulate();
      }
  }

  private void EnterPath()
  {
    // Path mode needs a non-empty Corners array; GetNextCorner returns the current index and then
    // advances it.
    Manager._agent.SetDestination(Corners[GetNextCorner()]);
  }

  private void ExecutePath()
  {
    // A new corner is requested only when the agent reports no path.
    if (!Manager._agent.hasPath)
      Manager._agent.SetDestination(Corners[GetNextCorner()]);
  }

  private bool Recalulate()
  {
    _wanderTarget += Random.insideUnitSphere * WanderJitter;
    _wanderTarget.y = 0;
    _wanderTarget = _wanderTarget.normalized * WanderRadius;
    // The forward offset follows the agent's current velocity, so a stationary agent gets no
    // offset and the target lies on the wander circle itself.
    var localPos = _wanderTarget + Manager._agent.velocity.normalized * WanderDistance;
    _targetWorld = transform.position + localPos;
    return Manager._agent.SetDestination(_targetWorld);
  }

  /// <summary>
  /// Returns the current index, then advances it. A closed path wraps, so 3 corners give 0,1,2,0,1.
  /// An open path reverses at the ends, returning each end corner twice in a row: 0,1,2,2,1,0,0,1.
  /// </summary>
  private int GetNextCorner()
  {
    var tmpVal = _cornerIndex;
    if (PathClosed)
    {
      _cornerIndex++;
      if (_cornerIndex >= Corners.Length)
        _cornerIndex = 0;
    }
    else
    {
      if (_direction == PathDirection.Forward)
      {
        _cornerIndex++;

        if (_cornerIndex >= Corners.Length)
        {
          _direction = PathDirection.Backward;
          _cornerIndex--;
        }
      }
      else
      {
        _cornerIndex--;

        if (_cornerIndex < 0)
        {
          _direction = PathDirection.Forward;
          _cornerIndex++;
        }
      }
    }
    return tmpVal;
  }

  void SetBack()
  {
    _turnAroundActivated = true;
  }

  #endregion
}
