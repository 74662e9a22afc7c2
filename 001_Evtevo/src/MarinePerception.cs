/*
 * Keeps one memory record of the player and refreshes it on a countdown from FixedUpdate while the
 * manager is Armed. While the memory is inactive, it looks for the player by hearing or by sight,
 * and either one needs line of sight. While it is active, a sighting updates position and time,
 * and hearing updates only the time. The memory goes inactive after _memorySpan without contact
 * unless _neverForgetPlayer is set. States can take control through SetTarget, ForgetPlayer and
 * RememberPlayer; the first two can postpone the next check.
 */
using UnityEngine;

public class MarinePerception : MonoBehaviour
{
    [SerializeField]
    private MarineMemoryRecord _memory;
	public MarineMemoryRecord Memory
	{
		get 
		{
			return _memory;
		}
		private set 
		{
			_memory = value;
		}
	}
	
	public bool ShowGizmos;

	public float ViewingRadius = 1f;
	public float FieldOfView = 1f;
	public float HearingRadius = 1f;
	
	[SerializeField]
	private float _memorySpan = 2f;
	public bool _neverForgetPlayer = false;
	
	[SerializeField]
	private float _updateMemoryTime = 0.2f;
	/// <summary>
	/// Countdown to the next sensing pass; SetTarget and ForgetPlayer can overwrite it to delay
	/// sensing.
	/// </summary>
	private float _updateMemoryTimeTemp;

	public LayerMask _playerLayer;
	public LayerMask _visionObstacles;
	
	private MarineManager _manager;

	void Start () 
	{
		// Replaces any serialized record with a fresh inactive one.
		_memory = new MarineMemoryRecord();
		_updateMemoryTimeTemp = _updateMemoryTime;

		_manager = GetComponent<MarineManager>();
		if (_manager == null)
		{
			Debug.LogError("MarineManager not found", this.gameObject);
		}
	}

	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step. With 0.2 and a step of 0.02,
		// sensing runs every 10 physics steps.
		if ((_updateMemoryTimeTemp -= Time.deltaTime) <= 0)
		{
			_updateMemoryTimeTemp = _updateMemoryTime;
			
			// When disarmed the countdown keeps cycling, but memory is neither refreshed nor
			// expired.
			if (_manager.Armed)
                {
                    UpdateVisionAndHearing();
                }	
		}
	}

	void UpdateVisionAndHearing()
	{
		if (!Memory.Active)
		{
			MakeNewRecordIfNotAlreadyPresent();	
		}
		else
		{
			bool haveSighting = false;
            Vector3 playerPosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
            if (IsInLineOfSight(playerPosition))
            {
				if (IsInFOV(playerPosition))
				{
					haveSighting = true;
					Memory.LastSensedPosition = playerPosition;
					Memory.TimeLastSensed = Time.time;
				}
            }
	
			// Hearing refreshes only the time, so LastSensedPosition keeps the last sighted
			// position.
			if (!haveSighting)
			{
				// No visual feedback on the Player, check hearing
				Collider[] playerInHearingRange = Physics.OverlapSphere(transform.position, HearingRadius, _playerLayer);
                if (playerInHearingRange.Length > 0 && IsInLineOfSight(playerPosition))
				{
					Memory.TimeLastSensed = Time.time;
				}	
			}	
	
			// E.g. span 2 and last sensed at 10.0: at 12.1 the gap is 2.1 > 2, so the memory goes
			// inactive.
			if ((!_neverForgetPlayer) && (Memory.ForgetMemory(Time.time, _memorySpan)))
			{
				Memory.Active = false;  
			}
		}
	}

    /// <summary>
    /// A positive time replaces the countdown, so the next sensing pass waits that long, e.g. 2
    /// seconds from TriggerExternalAttack.
    /// </summary>
    public void SetTarget(float sensoryDeprivationTime = 0)
    {
        _memory.LastSensedPosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
        if (sensoryDeprivationTime > 0)
        {
            _updateMemoryTimeTemp = sensoryDeprivationTime;
        }
        _memory.TimeLastSensed = Time.time;
        _memory.Active = true;
    }

    public bool HasTarget()
    {
        bool hasTarget = Memory.Active;
        return hasTarget;
    }

    public void ForgetPlayer(float sensoryDeprivationTime = 0)
    {
        if (sensoryDeprivationTime > 0)
        {
            _updateMemoryTimeTemp = sensoryDeprivationTime;
        }
        Memory.Active = false;
    }

    public void RememberPlayer()
    {
        Memory.Active = true;
        Memory.TimeLastSensed = Time.time;
    }

    /// <summary>
    /// Hearing is tried first and needs only line of sight; sight also needs the field-of-view
    /// test. Only the first collider in each overlap is tested.
    /// </summary>
    void MakeNewRecordIfNotAlreadyPresent()
	{
        Collider[] playerThing = null;
        playerThing = Physics.OverlapSphere(transform.position, HearingRadius, _playerLayer);
        if (playerThing.Length > 0 && IsInLineOfSight(playerThing[0].transform.position))
        {
            Memory.Active = true;
            return;
        }

        playerThing = Physics.OverlapSphere(transform.position, ViewingRadius, _playerLayer);
		if (playerThing.Length > 0 && IsInFOV(playerThing[0].transform.position) && IsInLineOfSight(playerThing[0].transform.position))
		{
			Memory.Active = true;
		}
	}

	/// <summary>
	/// E.g. FieldOfView 90 gives cos 45° ≈ 0.707, so players within 45° of forward pass.
	/// </summary>
	private bool IsInFOV(Vector3 playerPosition)
	{
        Vector3 targetDir = playerPosition - transform.position;
		targetDir.Normalize();
		
		// FieldOfView is the full cone angle in degrees; the cosine is compared with that of its half.
		if (Vector3.Dot(transform.forward,targetDir) >= Mathf.Cos((Mathf.Deg2Rad*FieldOfView)/2))
		{
			return true;
		}
		else
		{
			return false;
		}
		
	}

	/// <summary>
	/// playerPos holds the marine's own position flattened to y = 0, so the line always starts at
	/// ground height. Any hit on _visionObstacles blocks sight.
	/// </summary>
	private bool IsInLineOfSight(Vector3 playerPosition)
	{
        Vector3 playerPos = transform.position;
        playerPos.y = 0f;

        RaycastHit hit;
        if (Physics.Linecast(playerPos, playerPosition, out hit, _visionObstacles.value))
        {
            return false;
        }
        else
        {
            return true;
        }
	}
}
