/*
 * Holds the per-soldier data and services that states, transitions, the vehicle and the hit
 * handler reach: detection ranges, life points, flags, the steering list and one shared navmesh
 * path. Start pulls level values and wires the radar and steering to the vehicle. It then
 * registers with the nearest group manager up the hierarchy and ties the navmesh agent and the
 * zero-state child to a player-distance trigger. Update regrows the working detection ranges once
 * MaximizeDetectionValues starts a timer, and clears the external return flag when its goal is
 * met. States call RecalculatePath, UseSteering and the vehicle-value switches.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnitySteer;

public class SoldierManager : MonoBehaviour
{
    /// <summary>
    /// Overwritten from the level manager in InitialiseValues; ReceiveDamage subtracts from it with
    /// no lower bound.
    /// </summary>
    private int _lifePoints = 1;

    [SerializeField]
    private SoldierStateBase _currentState;

    [SerializeField]
    private SoldierStateBase _lastState;

    [SerializeField]
    private Radar _radar;

    [SerializeField]
    private List<Steering> _steeringBehaviors = new List<Steering>();

    /// <summary>
    /// The three Temp fields are the working ranges returned by the public properties; the
    /// unsuffixed fields further down hold the full values the ramp in Update scales back up to.
    /// </summary>
    private float _respondToPlayerDistanceTemp;

    private float _forgetPlayerDistanceTemp;

    private float _attackDistanceTemp;

    private bool _maximizeDetectionValues;

    /// <summary>
    /// Ramp length in seconds; ReduceDetectionValues sets it to -1, and since the elapsed time
    /// never goes below 0, the ramp in Update stays off until MaximizeDetectionValues is called.
    /// </summary>
    private float _maximizeDetectionValuesTime;

    /// <summary>
    /// Elapsed ramp time, counted up each frame from 0 until it passes the length.
    /// </summary>
    private float _maximizeDetectionValuesTimeTemp;

    /// <summary>
    /// These defaults are replaced by level values in InitialiseValues and only show in edit-mode
    /// gizmos before that.
    /// </summary>
    private float _respondToPlayerDistance = 9f;

    private float _forgetPlayerDistance = 16f;

    private float _attackDistance = 2.5f;

    [SerializeField]
    private Vector3 _returnPosition;

    /// <summary>
    /// Radius around ReturnPosition that counts as arrived, used by Update and the gizmo.
    /// </summary>
    private float _arrivingDistanceReturn = 2f;

    [SerializeField]
    private float _pushBackVelocity = 10f;

    [SerializeField]
    private SoldierVehicleValues _startingSoldierVehicleValues;

    [SerializeField]
    private SoldierVehicleValues _increasedSoldierVehicleValues;

    private List<SoldierStateBase> _states = new List<SoldierStateBase>();

    /// <summary>
    /// A value above zero replaces the reaction distance of the ReactOnPlayerDistance component in
    /// Start; zero or less keeps that component's own.
    /// </summary>
    [SerializeField]
    private float _overrideReactOnPlayerDistance;

    [SerializeField]
    private bool _armed = true;

    [SerializeField]
    private bool _showDebug;

    private SoldierVehicle _vehicle;

    private NavMeshAgent _navMeshAgent;

    private bool _recievedDamage;

    private bool _externalReturnTriggered;

    private bool _externalAttackTriggered;

    private NavMeshPath _path;

    /// <summary>
    /// Area mask built in Start from the navmesh layer named "Default"; RecalculatePath routes only
    /// over areas in this mask.
    /// </summary>
    private int _passableMask;

    /// <summary>
    /// Child state switched on and off together with the navmesh agent by the distance trigger.
    /// </summary>
    private SoldierStateZero _zeroState;

    public float RespondToPlayerDistance
    {
        get
        {
            return _respondToPlayerDistanceTemp;
        }
    }

    public float ForgetPlayerDistance
    {
        get
        {
            return _forgetPlayerDistanceTemp;
        }
    }

    public float AttackDistance
    {
        get
        {
            return _attackDistanceTemp;
        }
    }

    /// <summary>
    /// ToArray returns a new array, so a caller such as the vehicle keeps a snapshot that later
    /// changes to the list do not reach.
    /// </summary>
    public Steering[] SteeringBehaviors
    {
        get
        {
            return _steeringBehaviors.ToArray();
        }
    }

    public SoldierVehicle Vehicle
    {
        get
        {
            return _vehicle;
        }
    }

    public Radar Radar
    {
        get
        {
            return _radar;
        }
        set
        {
            _radar = value;
        }
    }

    public SoldierStateBase CurrentState
    {
        get
        {
            return _currentState;
        }
        set
        {
            _currentState = value;
        }
    }

    public NavMeshAgent NavMeshAgent
    {
        get
        {
            return _navMeshAgent;
        }
        set
        {
            _navMeshAgent = value;
        }
    }

    public SoldierStateBase LastState
    {
        get
        {
            return _lastState;
        }
        set
        {
            _lastState = value;
        }
    }

    public Vector3 ReturnPosition
    {
        get
        {
            return _returnPosition;
        }
        set
        {
            _returnPosition = value;
        }
    }

    public float ArrivingDistanceReturn
    {
        get
        {
            return _arrivingDistanceReturn;
        }
    }

    public int LifePoints
    {
        get
        {
            return _lifePoints;
        }
    }

    public bool RecievedDamage
    {
        get
        {
            return _recievedDamage;
        }
        set
        {
            _recievedDamage = value;
        }
    }

    public bool ExternalReturnTriggered
    {
        get
        {
            return _externalReturnTriggered;
        }
        set
        {
            _externalReturnTriggered = value;
        }
    }

    public bool ExternalAttackTriggered
    {
        get
        {
            return _externalAttackTriggered;
        }
        set
        {
            _externalAttackTriggered = value;
        }
    }

    public bool Armed
    {
        get
        {
            return _armed;
        }
        set
        {
            _armed = value;
        }
    }

    public NavMeshPath Path
    {
        get
        {
            return _path;
        }
    }

    /// <summary>
    /// Reuses a component already on this object or adds one in Start.
    /// </summary>
    public ReactOnPlayerDistance ReactOnPlayerDistanceComp { get; private set; }

    private void Awake()
    {
        NavMeshAgent = GetComponent<NavMeshAgent>();
    }

    private void Start()
    {
        InitialiseValues();
        // VehicleManager holen
        _vehicle = GetComponent<SoldierVehicle>();
        Radar = this._radar;
        Radar.Vehicle = Vehicle;
        // SteeringManager geben
        foreach (Steering steering in _steeringBehaviors)
        {
            steering.Vehicle = Vehicle;
        }
        _path = new NavMeshPath();
        // Shifting 1 by the layer index gives a single-bit mask, e.g. index 0 gives 1 and index 2
        // gives 4.
        _passableMask = 1 << NavMesh.GetNavMeshLayerFromName("Default");
        RecievedDamage = false;
        ExternalReturnTriggered = false;
        ExternalAttackTriggered = false;
        // Searches upward from the parent, so the soldier must sit below an object with a
        // SoldierGroupManager, or an error is logged.
        LogInGroupManager(transform.parent);
        ReactOnPlayerDistanceComp = (gameObject.GetComponent<ReactOnPlayerDistance>() == null) ? gameObject.AddComponent<ReactOnPlayerDistance>() : GetComponent<ReactOnPlayerDistance>();
        if (_overrideReactOnPlayerDistance > 0f)
        {
            ReactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
        }
        // The agent and the zero state start disabled and stay so until the distance trigger
        // reports an enter.
        NavMeshAgent.enabled = false;
        _zeroState = GetComponentInChildren<SoldierStateZero>();
        _zeroState.enabled = false;
        ReactOnPlayerDistanceComp.TriggerEnter += ReactOnPlayerDistanceTriggerEnter;
        ReactOnPlayerDistanceComp.TriggerExit += ReactOnPlayerDistanceTriggerExit;
    }

    public void InitialiseValues()
    {
        // Full and working ranges both start at the level's values, so detection is at full
        // strength until ReduceDetectionValues is called.
        SoldierLevelManager levelManager = Singleton<SoldierLevelManager>.Instance;
        _lifePoints = levelManager.LifePoints;
        // SoldierVariablen
        _respondToPlayerDistance = _respondToPlayerDistanceTemp = levelManager.RespondToPlayerDistance;
        _forgetPlayerDistance = _forgetPlayerDistanceTemp = levelManager.ForgetPlayerDistance;
        _attackDistance = _attackDistanceTemp = levelManager.AttackDistance;
        _startingSoldierVehicleValues = levelManager.StartingSoldierVehicleValues;
        _increasedSoldierVehicleValues = levelManager.IncreasedSoldierVehicleValues;
    }

    private void ReactOnPlayerDistanceTriggerEnter(Collider col)
    {
        NavMeshAgent.enabled = true;
        _zeroState.enabled = true;
    }

    private void ReactOnPlayerDistanceTriggerExit(Collider col)
    {
        NavMeshAgent.enabled = false;
        _zeroState.enabled = false;
    }

    private void Update()
    {
        // If Enemy Should Return to a specific position
        if (ExternalReturnTriggered && Armed)
        {
            // Player position comes from the polling station rather than from the transform used
            // elsewhere.
            float distance = Vector3.Distance(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this), transform.position);
            // Forget Player Distance oder Respond
            if (distance > ForgetPlayerDistance || distance < RespondToPlayerDistance)
            {
                // With the defaults 9 and 16, a player at 20 or at 5 clears the order while the
                // soldier is in the return state; a player at 12 leaves it set.
                if (CurrentState is SoldierStateReturn)
                {
                    ExternalReturnTriggered = false;
                }
            }
            // ReturnPosition
            if (Vector3.Distance(transform.position, ReturnPosition) < ArrivingDistanceReturn)
            {
                // Arrival clears the order only once the soldier is wandering again, not while it
                // is still in another state.
                if (CurrentState is SoldierStateWanderFree || CurrentState is SoldierStateWanderSpline)
                {
                    ExternalReturnTriggered = false;
                }
            }
        }
        // IncreaseDetectionVariables
        if (_maximizeDetectionValuesTime > _maximizeDetectionValuesTimeTemp)
        {
            // The ramp runs only while elapsed time is below the length.
            _maximizeDetectionValuesTimeTemp += Time.deltaTime;
            if (_maximizeDetectionValuesTimeTemp > _maximizeDetectionValuesTime)
            {
                // On the last step the working ranges snap to the full values instead of stopping
                // slightly short.
                _respondToPlayerDistanceTemp = _respondToPlayerDistance;
                _forgetPlayerDistanceTemp = _forgetPlayerDistance;
                _attackDistanceTemp = _attackDistance;
            }
            else
            {
                // A linear factor from 0 to 1; e.g. a 2 s ramp at 0.5 s elapsed gives 0.25, so a
                // forget distance of 16 reads as 4.
                float deltaIncrease = (_maximizeDetectionValuesTimeTemp / _maximizeDetectionValuesTime);
                _respondToPlayerDistanceTemp = _respondToPlayerDistance * deltaIncrease;
                _forgetPlayerDistanceTemp = _forgetPlayerDistance * deltaIncrease;
                _attackDistanceTemp = _attackDistance * deltaIncrease;
            }
        }
    }

    /// <summary>
    /// Sets every working range to zero and stops any running ramp; the full values are kept for a
    /// later MaximizeDetectionValues.
    /// </summary>
    public void ReduceDetectionValues()
    {
        _forgetPlayerDistanceTemp = 0f;
        _respondToPlayerDistanceTemp = 0f;
        _attackDistanceTemp = 0f;
        _maximizeDetectionValuesTime = -1f;
    }

    /// <summary>
    /// A time of zero or less starts no ramp, so the working ranges stay where they are.
    /// </summary>
    public void MaximizeDetectionValues(float time)
    {
        _maximizeDetectionValuesTime = time;
        _maximizeDetectionValuesTimeTemp = 0f;
    }

    /// <summary>
    /// Any collider with a SoldierPush component pushes this soldier straight away from it at
    /// _pushBackVelocity; the vehicle then runs the push instead of steering.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<SoldierPush>())
        {
            Vector3 direction = transform.position - other.transform.position;
            Vehicle.PushBackSoldier(direction.normalized * _pushBackVelocity);
        }
    }

    /// <summary>
    /// Recurses up parent links; it stops at the first SoldierGroupManager and logs an error at the
    /// root of the hierarchy.
    /// </summary>
    private void LogInGroupManager(Transform parent)
    {
        SoldierGroupManager groupManager = parent.GetComponent<SoldierGroupManager>();
        if (groupManager != null)
        {
            groupManager.AddManager(this);
        }
        else
        {
            if (parent.parent == null)
            {
                Debug.LogError("Soldier Group Manager not Found", gameObject);
            }
            else
            {
                LogInGroupManager(parent.parent);
            }
        }
    }

    public void AddState(SoldierStateBase state)
    {
        _states.Add(state);
    }

    /// <summary>
    /// Returns the first registered state of type T or a subclass, or null if none; states such as
    /// SoldierFindPlayer add themselves in their Awake.
    /// </summary>
    public T GetStateInstance<T>() where T : SoldierStateBase
    {
        SoldierStateBase state = _states.FirstOrDefault(S => S is T);
        return (T)state;
    }

    public T GetSteeringInstance<T>() where T : Steering
    {
        Steering steeringBehavior = _steeringBehaviors.FirstOrDefault(S => S is T);
        return (T)steeringBehavior;
    }

    /// <summary>
    /// A missing behaviour is ignored; Unity's object truth test also treats a destroyed component
    /// as absent.
    /// </summary>
    public void UseSteering<T>(bool state) where T : Steering
    {
        Steering steeringBehavior = _steeringBehaviors.FirstOrDefault(S => S is T);
        if (steeringBehavior)
        {
            steeringBehavior.enabled = state;
        }
    }

    /// <summary>
    /// Moves at most jumpSpeed times deltaTime toward the player per call, e.g. 10 at 0.02 s gives
    /// 0.2 units, with no navmesh check.
    /// </summary>
    public void JumpToPlayer(float jumpSpeed)
    {
        transform.position = Vector3.MoveTowards(transform.position, PlayerInteractions.Instance.Player.transform.position, jumpSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Moves the rigidbody only when the stepped point snaps to the navmesh within 10 units;
    /// otherwise the soldier stays put and false is returned.
    /// </summary>
    public bool JumptoPosition(float jumpSpeed, Vector3 target)
    {
        Vector3 jumpVector = Vector3.MoveTowards(transform.position, target, jumpSpeed * Time.deltaTime);
        Vector3 sampledPointOnNavmesh;
        bool result = SamplePositionOnNavmesh(jumpVector, out sampledPointOnNavmesh);
        if (result)
        {
            rigidbody.position = sampledPointOnNavmesh;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Knockback points away from the player's polled position; life points can reach zero or below
    /// without any check here.
    /// </summary>
    public void ReceiveDamage(int damage)
    {
        Vector3 direction = transform.position - Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
        Vehicle.PushBackSoldier(direction.normalized * _pushBackVelocity);
        _lifePoints -= damage;
        RecievedDamage = true;
    }

    public void SetFlowFieldForce(Vector3 direction, float magnitude)
    {
        SteerForFlowField flowManager = GetSteeringInstance<SteerForFlowField>();
        if (flowManager != null)
        {
            flowManager.SetForce(direction, magnitude);
        }
    }

    /// <summary>
    /// Destruction is deferred by 0.1 s through DelayExec.
    /// </summary>
    public void Destroy()
    {
        this.DelayExec(0.1f, delegate
        {
            Destroy(gameObject);
        });
    }

    public void UseStandardVehicleValues()
    {
        ChangeVehicleValues(_startingSoldierVehicleValues);
    }

    public void UseIncreasedVehicleValues()
    {
        ChangeVehicleValues(_increasedSoldierVehicleValues);
    }

    /// <summary>
    /// Copies speed, force and turn rate onto the vehicle; its braking zone scales with MaxSpeed,
    /// so this also changes how force is filtered.
    /// </summary>
    private void ChangeVehicleValues(SoldierVehicleValues values)
    {
        Vehicle.MaxSpeed = values._maxSpeed;
        Vehicle.MaxForce = values._maxForce;
        Vehicle.MaxDegreesDelta = values._maxDegreesDelta;
    }

    /// <summary>
    /// Writes into the shared Path object, which states and gizmos then read; the bool is the value
    /// NavMesh.CalculatePath returns.
    /// </summary>
    public bool RecalculatePath(Vector3 target)
    {
        bool pathFound = NavMesh.CalculatePath(transform.position, target, _passableMask, Path);
        return pathFound;
    }

    /// <summary>
    /// Snaps to the nearest navmesh point within 10 units on any area; on failure the out value
    /// stays Vector3.zero.
    /// </summary>
    public bool SamplePositionOnNavmesh(Vector3 sourcePosition, out Vector3 positionOnNavmesh)
    {
        positionOnNavmesh = Vector3.zero;
        NavMeshHit navMeshHit;
        int passableMask = -1; // -1 darf alle layer die im navmesh sind im path einbauen, 1 wäre nur default, 3 wäre default und walkable
        bool result = NavMesh.SamplePosition(sourcePosition, out navMeshHit, 10f, passableMask);
        if (result)
        {
            positionOnNavmesh = navMeshHit.position;
        }
        return result;
    }

    /// <summary>
    /// While playing, the spheres show the working ranges, which may be reduced; in edit mode they
    /// show the full fields.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!_showDebug)
        {
            return;
        }
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(ReturnPosition, ArrivingDistanceReturn);
        if (Application.isPlaying)
        {
            Gizmos.color = Color.gray;
            Gizmos.DrawWireSphere(transform.position, _respondToPlayerDistanceTemp);
            Gizmos.color = new Color(0f, 1f, 0f, 0.1f);
            Gizmos.DrawWireSphere(transform.position, _forgetPlayerDistanceTemp);
            Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
            Gizmos.DrawWireSphere(transform.position, _attackDistanceTemp);
        }
        else
        {
            Gizmos.color = Color.gray;
            Gizmos.DrawWireSphere(transform.position, _respondToPlayerDistance);
            Gizmos.color = new Color(0f, 1f, 0f, 0.1f);
            Gizmos.DrawWireSphere(transform.position, _forgetPlayerDistance);
            Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
            Gizmos.DrawWireSphere(transform.position, _attackDistance);
        }
    }
}
