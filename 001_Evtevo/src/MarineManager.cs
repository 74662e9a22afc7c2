/*
 * Holds one marine's runtime values (health, attack distance, damage dealt to the player) and ties
 * its NavMeshAgent, MarinePerception and child state objects together. Start reads the unit type's
 * shared settings, lets per-instance inspector overrides replace them, and hooks a
 * ReactOnPlayerDistance component. The state machine then runs only while the player is within
 * reach. Leaving that range resets the states, detaches the agent and moves the marine back to
 * where it started. States report the active leaf through ChangeState, damage only lowers
 * _localHealth and sets _isHurt, and Destroy defers removal and notifies the group manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarineManager : MonoBehaviour
{
    /// <summary>
    /// The last leaf state that called ChangeState; RecieveDamage and TriggerExternalAttack branch
    /// on its type.
    /// </summary>
    public MarineStateBase CurrentState { get { return _currentState; } }

    public NavMeshAgent _agent { get; private set; }
    public MarinePerception _perception { get; private set; }

    [SerializeField]
    private MarineUnitTypes _unitType = MarineUnitTypes.Normal;

    [SerializeField]
    private bool _armed = true;
    public bool Armed { get { return _armed; } set { _armed = value; } }

    [SerializeField]
    private float _overrideReactOnPlayerDistance;

    private MarineGlobalManager _globalManager;

    /// <summary>
    /// Set by outside code when the marine should go back to its start; nothing in this class reads
    /// it.
    /// </summary>
    public bool _externalReturnTriggered { get; set; }

    /// <summary>
    /// Set by TriggerExternalAttack and cleared in MarineStateChase.Enter, so one external attack
    /// can be triggered per chase.
    /// </summary>
    public bool _externalAttackTriggered { get; set; }

    /// <summary>
    /// Becomes true only through Kill, before it deals lethal damage.
    /// </summary>
    public bool _notKilledByPlayer { get; private set; }
    /// <summary>
    /// Captured in Start and restored every time the player leaves react range.
    /// </summary>
    public Vector3 _startPosition { get; set; }

    public bool _isHurt { get; set; }

    /// <summary>
    /// Lowered by RecieveDamageDelayed without clamping, so it can go below zero.
    /// </summary>
    public int _localHealth { get; set; }

    /// <summary>
    /// Base attack distance (override or unit setting) times the current percent from
    /// AdjustDetectionValues.
    /// </summary>
    public float _localAttackDistance { get; private set; }

    public float _localPlayerDamage { get; private set; }

    public MarineStateZero _stateZero { get; private set; }
    public MarineStateMovement _stateMovement { get; private set; }

    private MarineStateWander _stateWander { get; set; }
    private MarineStateReturn _stateReturn { get; set; }
    private MarineGroupManager _groupManager { get; set; }

    private MarineStateBase _currentState;

    /// <summary>
    /// Looks up the shared per-type record on every access instead of caching it. An unlisted type
    /// logs an error and returns null, and Start reads .Health and .PlayerDamage from the result
    /// directly.
    /// </summary>
    public MarineUnit UnitSettings
    {
        get
        {
            switch (_unitType)
            {
                case MarineUnitTypes.Normal:
                    return Singleton<MarineGlobalManager>.Instance.MarineNormal;

                case MarineUnitTypes.Shielded:
                    return Singleton<MarineGlobalManager>.Instance.MarineShielded;

                case MarineUnitTypes.Invisible:
                    return Singleton<MarineGlobalManager>.Instance.MarineInvisible;
            }
            Debug.LogError("Wrong Unit in Marine Manager", this.gameObject);
            return null;
        }
    }

    /// <summary>
    /// Every component and state lookup has to finish before the final
    /// ReactOnPlayerDistanceTriggerExit(null) call, which uses _stateZero, _stateMovement, _agent
    /// and _perception. A failed lookup only logs, so a missing component shows up later as a null
    /// access.
    /// </summary>
    void Start()
    {
        _globalManager = Singleton<MarineGlobalManager>.Instance;
        if (_globalManager == null)
        {
            Debug.LogError("Marine Global Manager not found", this.gameObject);
        }

        _agent = GetComponent<NavMeshAgent>();
        if (_agent == null)
        {
            Debug.LogError("No NavMeshAgent on Marine", this.gameObject);
        }

        _perception = GetComponent<MarinePerception>();
        if (_perception == null)
        {
            Debug.LogError("Marine Perception not found", this.gameObject);
        }

        _startPosition = transform.position;

        _batmanDash = GetComponent<OnBatmanDash>();
        if (_batmanDash == null)
        {
            Debug.LogError("OnBatmanDash not found", this.gameObject);
        }

        // The override flags and values come from the hidden inspector fields further down, e.g.
        // _overrideHealth with _health 5 gives 5 regardless of the unit type.
        if (_overrideHealth)
        {
            _localHealth = _health;
        }
        else
        {
            _localHealth = UnitSettings.Health;
        }

        if (_overridePlayerDamage)
        {
            _localPlayerDamage = _playerDamage;
        }
        else
        {
            _localPlayerDamage = UnitSettings.PlayerDamage;
        }

        // Starts at 100% of the base attack distance; FadeDetectionValues later fades from this
        // value.
        AdjustDetectionValues(1f);

        // Reuses an existing ReactOnPlayerDistance or adds one. The distance override is applied
        // only when positive, so 0 keeps the component's own distance.
        ReactOnPlayerDistance reactOnPlayerDistance = gameObject.GetComponent<ReactOnPlayerDistance>() == null ? gameObject.AddComponent<ReactOnPlayerDistance>() : GetComponent<ReactOnPlayerDistance>();
        if (_overrideReactOnPlayerDistance > 0)
        {
            reactOnPlayerDistance.OverrideReactDistance(_overrideReactOnPlayerDistance);
        }

        _stateZero = GetComponentInChildren<MarineStateZero>();
        if (_stateZero == null)
        {
            Debug.LogError("MarineStateZero not found", this.gameObject);
        }

        _stateMovement = GetComponentInChildren<MarineStateMovement>();
        if (_stateMovement == null)
        {
            Debug.LogError("MarineStateMovement not found", this.gameObject);
        }

        _stateWander = GetComponentInChildren<MarineStateWander>();
        if (_stateWander == null)
        {
            Debug.LogError("MarineStateWander not found", this.gameObject);
        }

        _stateReturn = GetComponentInChildren<MarineStateReturn>();
        if (_stateReturn == null)
        {
            Debug.LogError("MarineStateReturn not found", this.gameObject);
        }

        // Calling the exit handler right after subscribing puts the marine in its dormant state,
        // as if the player started out of range.
        reactOnPlayerDistance.TriggerEnter += ReactOnPlayerDistanceTriggerEnter;
        reactOnPlayerDistance.TriggerExit += ReactOnPlayerDistanceTriggerExit;
        ReactOnPlayerDistanceTriggerExit(null);
    }

    /// <summary>
    /// Player came into range: the root state runs again and the agent drives the transform again.
    /// </summary>
    void ReactOnPlayerDistanceTriggerEnter(Collider col)
    {
        _stateZero.enabled = true;
        _agent.updatePosition = true;
        _agent.updateRotation = true;
    }

    /// <summary>
    /// The lower states are exited before both state trees are reset, and then the root is disabled
    /// so it stops updating. With updatePosition off the agent no longer writes its position to the
    /// transform, so the teleport to _startPosition is done on the transform directly. ForgetPlayer
    /// also clears the perception memory.
    /// </summary>
    void ReactOnPlayerDistanceTriggerExit(Collider col)
    {
        _stateZero.ExitLowerStates();
        _stateZero.ResetToInitialState(null, true);
        _stateMovement.ResetToInitialState(null, true);
        _stateZero.enabled = false;
        _agent.updatePosition = false;
        _agent.updateRotation = false;
        ForgetPlayer();
        transform.position = _startPosition;
    }

    /// <summary>
    /// Clears the hurt flag each time the component is enabled.
    /// </summary>
    public void OnEnable()
    {
        _isHurt = false;
    }

    [SerializeField]
    private bool _showPath;
    [SerializeField]
    private bool _showDetectionRadii;

    #region Dynamic Paramerter Adjusting

    [HideInInspector]
    public bool _overrideHealth;
    [HideInInspector]
    public int _health;

    [HideInInspector]
    public bool _overridePlayerDamage;
    [HideInInspector]
    public float _playerDamage = 1f;

    [HideInInspector]
    public bool _overrideAttackDistance;
    [HideInInspector]
    public float _attackDistance;

    [HideInInspector]
    public bool _overrideIdleRadius;
    [HideInInspector]
    public bool _overrideIdleSpeed;
    [HideInInspector]
    public bool _overrideIdleAcceleration;
    [HideInInspector]
    public bool _overrideIdleAngularSpeed;
    [HideInInspector]
    public MarineMovementValuesIdle _wanderValues = new MarineMovementValuesIdle();

    [HideInInspector]
    public bool _overrideExcitedRadius;
    [HideInInspector]
    public bool _overrideExcitedSpeed;
    [HideInInspector]
    public bool _overrideExcitedAcceleration;
    [HideInInspector]
    public bool _overrideExcitedAngularSpeed;
    [HideInInspector]
    public MarineMovementValuesExcited _chaseValues = new MarineMovementValuesExcited();

    public void FadeDetectionValues(float percent, float time)
    {
        // Stops a fade that is still running so only one fade drives the values. The coroutine is
        // started by name because StopCoroutine(string) only stops coroutines started with the
        // string overload.
        StopCoroutine("FadeDetectionValuesCoroutine");
        _fadePercent = percent;
        _fadeTime = time;
        StartCoroutine("FadeDetectionValuesCoroutine");
    }

    private float _fadePercent;
    private float _fadeTime;

    private IEnumerator FadeDetectionValuesCoroutine()
    {
        // The fade begins from the current ratio, e.g. a base of 10 with a current distance of 5
        // gives 0.5.
        float fromPercent = _localAttackDistance / (_overrideAttackDistance ? _attackDistance : UnitSettings.AttackDistance);
        float i = 0.0f;
        // i advances by fixedDeltaTime per yielded frame. With a step of 0.02 and a time of 2 that
        // is 0.01 per frame, so about 100 frames. A time of 0 makes rate infinite and the loop
        // ends after one pass.
        float rate = 1 / _fadeTime;
        while (i < 1f)
        {
            i += Time.fixedDeltaTime * rate;
            float currentPercent = Mathf.Lerp(fromPercent, _fadePercent, i);
            AdjustDetectionValues(currentPercent);
            yield return null;
        }
        AdjustDetectionValues(_fadePercent);
    }

    /// <summary>
    /// Percent scales the base distance, e.g. 0.5 of 12 gives 6.
    /// </summary>
    private void AdjustDetectionValues(float percent)
    {
        if (_overrideAttackDistance) { _localAttackDistance = _attackDistance * percent; }
        else { _localAttackDistance = UnitSettings.AttackDistance * percent; }
    }


    #endregion

    /// <summary>
    /// Only records the state; entering and exiting states is left to the states themselves.
    /// </summary>
    public void ChangeState(MarineStateBase newState)
    {
        _currentState = newState;
    }

    /// <summary>
    /// Starts from the given values and replaces each one whose flag is set with this instance's
    /// value. The runtime subtype picks the idle or the excited override set. Any other subtype
    /// logs an error but its values are still applied unchanged.
    /// </summary>
    public void AdjustMovementValues(MarineMovementValues newValues)
    {
        float radius = newValues.Radius;
        float speed = newValues.Speed;
        float acceleration = newValues.Acceleration;
        float angularSpeed = newValues.AngularSpeed;
        if (newValues is MarineMovementValuesIdle)
        {
            if (_overrideIdleRadius) { radius = _wanderValues.Radius; }
            if (_overrideIdleSpeed) { speed = _wanderValues.Speed; }
            if (_overrideIdleAcceleration) { acceleration = _wanderValues.Acceleration; }
            if (_overrideIdleAngularSpeed) { angularSpeed = _wanderValues.AngularSpeed; }
        }
        else if (newValues is MarineMovementValuesExcited)
        {
            if (_overrideExcitedRadius) { radius = _chaseValues.Radius; }
            if (_overrideExcitedSpeed) { speed = _chaseValues.Speed; }
            if (_overrideExcitedAcceleration) { acceleration = _chaseValues.Acceleration; }
            if (_overrideExcitedAngularSpeed) { angularSpeed = _chaseValues.AngularSpeed; }
        }
        else
        {
            Debug.LogError("Wrong Marine Movment Values Passed", this.gameObject);
        }

        _agent.radius = radius;
        _agent.speed = speed;
        _agent.acceleration = acceleration;
        _agent.angularSpeed = angularSpeed;
    }

    /// <summary>
    /// bitLayer is used as a bit mask and is not a layer index. Adding ORs the bits in; removing
    /// XORs them, which toggles them, e.g. 0b0110 ^ 0b0010 = 0b0100. ResetPath makes the agent
    /// replan under the new mask.
    /// </summary>
    public void WalkableMaskChanged(bool add, int bitLayer, GameObject caller)
    {
        if (_agent == null)
        {
            return;
        }
        if (add)
        {
            if (_agent != null)
            {
                _agent.walkableMask |= bitLayer;
            }
        }
        else
        {
            if (_agent != null)
            {
                _agent.walkableMask ^= bitLayer;
            }
        }
        _agent.ResetPath();
    }

    /// <summary>
    /// Counts Kill calls for events that need two triggers; DelayExec with zero delay sets it back
    /// to 0.
    /// </summary>
    private int _killTriggerd;

    /// <summary>
    /// Events that need one trigger kill at once. Others kill on the second call made before the
    /// scheduled reset. Damage of health + 1 always leaves health below zero, e.g. 3 - 4 = -1.
    /// </summary>
    public void Kill(MarineEventData eventData)
    {
        if (eventData.TriggersNedded == 1)
        {
            _notKilledByPlayer = true;
            RecieveDamageDelayed(_localHealth + 1);
        }
        else
        {
            _killTriggerd++;
            this.DelayExec(0, () => { _killTriggerd = 0; });
        }

        if (_killTriggerd == 2)
        {
            _notKilledByPlayer = true;
            RecieveDamageDelayed(_localHealth + 1);
            return;
        }
    }

    /// <summary>
    /// Melee and dash hits land only while the current leaf is a MarineStateStun; the return value
    /// tells the caller whether the hit counted. Melee damage is applied after attackData.Delay,
    /// dash damage at once. Shots always land, and their damage is cast to int, which truncates,
    /// e.g. 2.7 becomes 2.
    /// </summary>
    public bool RecieveDamage(EventData eventData)
    {
        if (eventData is AttackDataNormal)
        {
            if (CurrentState is MarineStateStun)
            {
                AttackDataNormal attackData = (AttackDataNormal)eventData;

                this.DelayExec(attackData.Delay, () =>
                {
                    RecieveDamageDelayed(attackData.Damage);
                });
                return true;
            }
            return false;
        }

        if (eventData is AttackDataBatmanDash)
        {
            if (CurrentState is MarineStateStun)
            {
                AttackDataBatmanDash attackData = (AttackDataBatmanDash)eventData;

                RecieveDamageDelayed(attackData.Damage);
                return true;
            }
            return false;
        }

        if (eventData is ShotPerformedData)
        {
            ShotPerformedData shotData = (ShotPerformedData)eventData;

            RecieveDamageDelayed((int)shotData.Damage);
            return true;
        }

        Debug.LogError("Wrong event Data in MarineManager", this.gameObject);
        return false;
    }

    /// <summary>
    /// Applies the damage immediately; death handling is left to whatever reads _localHealth and
    /// _isHurt.
    /// </summary>
    private void RecieveDamageDelayed(int damage)
    {
        _isHurt = true;
        _localHealth -= damage;
    }

    /// <summary>
    /// Works only from wander or return, and only once until chase clears the flag. SetTarget(2f)
    /// marks the player as sensed now and postpones the perception update by 2 seconds.
    /// </summary>
    public void TriggerExternalAttack()
    {
        if (_externalAttackTriggered)
        {
            return;
        }
        if (CurrentState != _stateWander && CurrentState != _stateReturn)
        {
            return;
        }

        _perception.SetTarget(2f);
        Armed = true;
        _externalAttackTriggered = true;
    }

    private OnBatmanDash _batmanDash;

    public void SetDashable(bool dashable)
    {
        _batmanDash.SetDashable(dashable, -1f);
    }

    public void SetGroupManager(MarineGroupManager groupManager)
    {
        _groupManager = groupManager;
    }

    /// <summary>
    /// Removal waits for the next fixed update. Destroy(gameObject) resolves to Unity's
    /// Object.Destroy, because this method takes no arguments.
    /// </summary>
    public void Destroy()
    {
        this.DelayExecNextFixedUpdate(() =>
        {
            if (_groupManager == null)
            {
                Debug.LogError("Marine without Group Manager: " + gameObject.name, this.gameObject);
            }
            else
            {
                _groupManager.MarineDied();
            }
            Destroy(gameObject);
        });
    }


    /// <summary>
    /// 0 clears the memory without postponing the next perception update.
    /// </summary>
    public void ForgetPlayer(float sensoryDeprivationTime = 0)
    {
        _perception.ForgetPlayer(sensoryDeprivationTime);
    }

    public void RememberPlayer()
    {
        _perception.RememberPlayer();
    }

    /// <summary>
    /// Path and detection radius are drawn only in play mode, since _agent and _localAttackDistance
    /// are set in Start. The override sphere is also drawn in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            if (_showPath)
            {
                if (_agent.path.status == NavMeshPathStatus.PathComplete)
                {
                    Gizmos.color = Color.magenta;

                    var path = _agent.path.corners;
                    for (int i = 1; i < path.Length; i++)
                    {
                        Gizmos.DrawLine(path[i - 1], path[i]);
                    }
                }
            }

            if (_showDetectionRadii)
            {
                Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
                Gizmos.DrawWireSphere(transform.position, _localAttackDistance);
            }
        }

        if (_overrideAttackDistance)
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
            Gizmos.DrawWireSphere(transform.position, _attackDistance);
        }
    }

}
