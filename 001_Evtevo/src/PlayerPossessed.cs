/*
 * Drives the player as a scripted input device that steers toward a destination instead of reading
 * a controller. SetDestination picks one of two modes: a NavMeshAgent that only plans the path, or
 * a straight line to a point. The agent mode waits in CalculatePath until a path exists before
 * entering WanderPath. FixedUpdate detects arrival and switches to Align, which waits for the
 * player's idle state, applies the requested left or right alignment and returns to Idle.
 * GetDirectionVector feeds the movement in WanderPath, and PressAttackButton sets a latch that
 * IsAttackButtonDown reports once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Align calls an alignment method only for Left and Right, so None and NoAlignment both leave the
/// player's orientation alone.
/// </summary>
public enum BeatbuddyPossessedAlignment
{
    None,
    NoAlignment,
    Left,
    Right
}

public enum BeatbuddyPossessedState
{
    Idle,
    WanderPath,
    Align
}

public class PlayerPossessed : MonoBehaviour, IInputDevice
{
    public Transform _target;

    [SerializeField]
    private BeatbuddyPossessedAlignment _alignment = BeatbuddyPossessedAlignment.None;

    [SerializeField]
    private bool _showGizmos = false;


    /// <summary>
    /// Only WanderPath yields a non-zero direction and arrival checks. Align is a transient state
    /// while the Align coroutine runs.
    /// </summary>
    private BeatbuddyPossessedState _state = BeatbuddyPossessedState.Idle;
    private NavMeshAgent _agent = null;
    /// <summary>
    /// Set on every SetDestination call, and read by Reset, FixedUpdate and GetDirectionVector to
    /// choose between agent and straight-line logic.
    /// </summary>
    private bool _useNavAgent = false;
    /// <summary>
    /// Read only in straight-line mode. Agent mode keeps its target inside the agent.
    /// </summary>
    private Vector3 _destination;

    /// <summary>
    /// One-shot latch: set by PressAttackButton and cleared by the first IsAttackButtonDown read.
    /// </summary>
    private bool _attackButtonDown = false;

    bool IInputDevice.UseMouse { get { return false; } }
    
    public void SetAlignment(BeatbuddyPossessedAlignment alignment)
    { _alignment = alignment; }

    /// <summary>
    /// Disables the agent only if the last destination used it, so a straight-line run never
    /// touches the agent.
    /// </summary>
    public void Reset()
    {
        if (_useNavAgent)
        {
            _agent.ResetPath();
            _agent.enabled = false;
        }
        ChangeState(BeatbuddyPossessedState.Idle);
    }

    public void SetDestination(Vector3 dest, BeatbuddyPossessedAlignment alignmemt, bool useNavAgent = false)
    {
        
        _alignment = alignmemt;
        _useNavAgent = useNavAgent;

        // if input is touch, then cancel all tap movement on touchinput to prevent fighting of input
        if(InputDeviceManager.IsTouch)
            Singleton<TouchInputManager>.Instance.CancelTapMovement();

        if(useNavAgent)
        {
            // The agent is disabled by Reset, so it is re-enabled here before a destination can be
            // given to it.
            _agent.enabled = true;
            _agent.SetDestination(dest);

            // The state stays unchanged until the agent reports a path, so FixedUpdate never tests
            // remainingDistance against a path that is still being computed.
            StartCoroutine(CalculatePath(dest));
        }
        else
        {
            _destination = dest;
            ChangeState(BeatbuddyPossessedState.WanderPath);
        } 
    }

    private IEnumerator CalculatePath(Vector3 dest)
    {
        bool hasPath = false;
        while (!hasPath)
        {
            hasPath = _agent.hasPath;
            yield return new WaitForFixedUpdate();
        }

        ChangeState(BeatbuddyPossessedState.WanderPath);
    }

    private void ChangeState(BeatbuddyPossessedState newState)
    {
        switch(newState)
        {
            case BeatbuddyPossessedState.Idle:
                break;
            case BeatbuddyPossessedState.WanderPath:
                break;
            case BeatbuddyPossessedState.Align:
                StartCoroutine(Align());
                break;
        }
        _state = newState;
    }

    private IEnumerator Align()
    {
        // Polls each physics step until the polling station reports the idle state instance, so
        // alignment never interrupts another player state.
        while (Singleton<PlayerPollingStation>.Instance.CurrentState != HSMBBStateIdle.Instance)
        {
            yield return new WaitForFixedUpdate();
        }

        // This wait also guarantees that the coroutine yields at least once, so ChangeState stores
        // Align before this coroutine sets Idle.
        yield return new WaitForFixedUpdate();

        switch (_alignment)
        {
            case BeatbuddyPossessedAlignment.NoAlignment:
                break;
            case BeatbuddyPossessedAlignment.Left:
                Singleton<BBAnimationVehicle>.Instance.AlignLeft();
                break;
            case BeatbuddyPossessedAlignment.Right:
                Singleton<BBAnimationVehicle>.Instance.AlignRight();
                break;
        }

        ChangeState(BeatbuddyPossessedState.Idle);
    }
    
    void Start ()
    {
        _agent = GetComponent<NavMeshAgent>();

        if (_agent == null)
        {
            Debug.LogError("Beatbuddy Possessed could not find NavMeshAgent", gameObject);
        }

        // The agent plans only. The player moves through desiredVelocity returned by
        // GetDirectionVector.
        _agent.updatePosition = false;
        _agent.updateRotation = false;
    }

    void FixedUpdate ()
    {
        // Only WanderPath has arrival logic, so every other state returns here.
        if (_state != BeatbuddyPossessedState.WanderPath)
            return;

        switch (_state)
        {
            case BeatbuddyPossessedState.Idle:
                break;
            case BeatbuddyPossessedState.WanderPath:
            {
                if (_useNavAgent)
                {
                    // On arrival, the path is cleared before Align so the agent stops producing
                    // desiredVelocity.
                    if(_agent.remainingDistance < _agent.stoppingDistance)
                    {
                        _agent.ResetPath();
                        ChangeState(BeatbuddyPossessedState.Align);
                    }
                }
                else
                {
                    Vector3 pos = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);

                    // Arrival radius of 3 units: a position of (0,0,0) and a destination of
                    // (2,0,2) give a distance of about 2.83, which counts as arrived.
                    if(Vector3.Distance(pos, _destination) < 3)
                    {
                        ChangeState(BeatbuddyPossessedState.Align);
                    }
                }
                break;
            }
            case BeatbuddyPossessedState.Align:
                break;
        }
    }

    void OnDrawGizmos()
    {
        if (!ShowGizmos || !Application.isPlaying)
            return;

        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        if (agent == null)
            return;

        if (agent.hasPath)
        {
            Vector3[] corners = agent.path.corners;

            // Three corners draw the segments 0–1 and 1–2. A single corner is joined to this
            // object's position.
            if( corners.Length > 1)
            {
                for(int i = 1; i < corners.Length; i++)
                {
                    Gizmos.DrawLine(corners[i-1], corners[i]);
                }
            }
            else if (corners.Length == 1)
            {
                Gizmos.DrawLine(transform.position, corners[0]);
            }
         }
    }

    /// <summary>
    /// Agent mode returns desiredVelocity unnormalised, while straight-line mode returns a unit
    /// vector. For example, a destination of (3,0,4) from the origin gives (0.6,0,0.8).
    /// </summary>
    public Vector3 GetDirectionVector()
    {
        if(_state != BeatbuddyPossessedState.WanderPath)
            return Vector3.zero;

        if (_useNavAgent)
        {
            return _agent.desiredVelocity;
        }
        else
        {
            Vector3 pos = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
            Vector3 direction = (_destination - pos);

            direction.Normalize();
            return direction;
        }
    }

    public bool ShowGizmos { get { return _showGizmos; } }


    public bool IsPrimaryActionButtonPressed()
    {
        return false;
    }

    public bool IsPrimaryActionButtonDown()
    {
        return false;
    }

    public bool IsPrimaryActionButtonUp()
    {
        return false;
    }

    public bool IsUseButtonPressed()
    {
        return false;
    }

    public bool IsUseButtonDown()
    {
        return false;
    }

    public bool IsUseButtonUp()
    {
        return false;
    }

    public bool IsAttackButtonPressed()
    {
        return false;
    }

    /// <summary>
    /// Returns true at most once per PressAttackButton call, because reading it clears the latch.
    /// </summary>
    public bool IsAttackButtonDown()
    {
        bool last = _attackButtonDown;

        _attackButtonDown = false;

		if (last)
			Debug.Log ("blub");

        return last;
    }

    public bool IsAttackButtonUp()
    {
        return false;
    }

	public bool IsSoundInfoModeButtonDown ()
	{
		return false;
	}

    /// <summary>
    /// Pause comes from whichever real device was used last, so the player can still pause while
    /// possessed.
    /// </summary>
    public bool IsPauseButtonDown()
    {
        return Singleton<InputDeviceManager>.Instance.LastInputDevice.IsPauseButtonDown();
    }

    public void PressAttackButton()
    {
		Debug.Log ("Attack!");
        _attackButtonDown = true;
    }
}
