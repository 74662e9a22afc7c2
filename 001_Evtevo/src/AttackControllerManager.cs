/*
 * Picks attack targets for the player and delivers attacks to them. TriggerPunch builds a sphere
 * in front of the player, sorts the Attackable objects found there into combo, dialog or normal,
 * and fills the shared target list. TriggerBatmanDash and TriggerComboDash fill the same list with
 * a single dash target. PerformAttack then calls Trigger on each target, and ReceiveAttackResponse
 * collects the responses into _currentCallbackData. The list is cleared at the start of each
 * attack.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class AttackControllerManager : Singleton<AttackControllerManager>
{
	[SerializeField]
	private AttackDataNormal _attackNormal;

	[SerializeField]
	private AttackDataCombo _attackCombo;

	[SerializeField]
	private AttackDataBatmanDash _attackBatman;

	[SerializeField]
	private AttackDataComboDash _attackDataComboDash;

	/// <summary>
	/// Targets for the next PerformAttack call that has no explicit targets; it is replaced
	/// wholesale by the Trigger* methods.
	/// </summary>
	private List<GameObject> _currentTargets;

	/// <summary>
	/// Responses collected for the current attack; PerformAttack clears it before triggering
	/// targets.
	/// </summary>
	private List<AttackCallbackData> _currentCallbackData;

	public GameObject[] CurrentTargets { get { return _currentTargets.ToArray(); } }

	public AttackDataNormal AttackNormal { get { return _attackNormal; } }

	public AttackDataCombo AttackCombo { get { return _attackCombo; } } 

	public AttackDataBatmanDash AttackBatman { get { return _attackBatman; } }

	public AttackDataComboDash AttackDataComboDash { get { return _attackDataComboDash; } }

	public AttackCallbackData[] CurrentCallbackData { get { return _currentCallbackData.ToArray(); } }

	public Vector3 HitCenter
	{
		get;
		private set;
	}

	public Vector3 HitDirection
	{
		get;
		private set;
	}

	/// <summary>
	/// Both lists are created here, so any other member that touches them fails if it is called
	/// before Start has run.
	/// </summary>
	private void Start()
	{
		_currentTargets = new List<GameObject>();
		_currentCallbackData = new List<AttackCallbackData>();
	}

	/// <summary>
	/// The calling script is not used; only the list is cleared.
	/// </summary>
	public void ClearTargets(MonoBehaviour callingScript)
	{
		_currentTargets.Clear();
	}

	public void SetTarget(GameObject newTarget)
	{
		_currentTargets.Add(newTarget);
	}

	/// <summary>
	/// Succeeds only when the dash manager has a target, and then that target becomes the only one;
	/// on false the previous targets stay.
	/// </summary>
	public bool TriggerBatmanDash()
	{
		if (BatmanDashManager.Instance.DashTargetFound())
		{
			_currentTargets.Clear();
			_currentTargets.Add(BatmanDashManager.Instance.DashTarget);
			return true;
		}
		return false;
	}

	public bool TriggerComboDash()
	{
		if (ComboDashManager.Instance.DashTargetFound())
		{
			_currentTargets.Clear();
			_currentTargets.Add(ComboDashManager.Instance.DashTarget);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the attack kind the punch should play, or None with the target list left as it was.
	/// </summary>
	public AttackType TriggerPunch(Vector3 direction)
	{
		HitDirection = direction;
		// The hit sphere sits HitCenterDistance along the direction from the player, e.g. player
		// at (0,0,0), direction (1,0,0) and distance 1.5 give a centre at (1.5,0,0).
		HitCenter = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this) + direction * _attackNormal.HitCenterDistance;
        
		float hitRadius = _attackNormal.HitRadius;
		// One object can own several colliders, so Distinct keeps each object once; inactive
		// objects and objects without Attackable are dropped next.
		GameObject[] hitObjects = Physics.OverlapSphere(HitCenter, hitRadius).Select(c => c.gameObject).Distinct().ToArray();
		Attackable[] attackables = hitObjects.Where(hit => hit.activeSelf && hit.activeInHierarchy).Select(hit => hit.GetComponent<Attackable>()).Where(attackable => attackable != null).ToArray();
	    
		if (attackables.Length > 0)
		{
            // An enabled combo punch takes priority over everything else hit and becomes the sole
            // target.
            var combo = attackables.OfType<OnComboPunch>().FirstOrDefault();
		    if (combo != null && combo.enabled)
			{
				_currentTargets.Clear();
				_currentTargets.Add(combo.gameObject);
				// added for mobile
				if(InputDeviceManager.IsTouch)
					TouchInputManager.Instance.CancelTapMovement();
				return AttackType.Combo;
			}

            // A dialog trigger is attacked directly after 0.1 s with fresh AttackDataNormal,
            // bypassing and leaving untouched the shared target list.
            var dialogTriggers = attackables.FirstOrDefault(a => a.DontTriggerAnim);
            
            if (dialogTriggers != null)
            {
                this.DelayExec(0.1f, () =>
                {
                    PerformAttack(new AttackDataNormal(), this, dialogTriggers.gameObject.THToSingleArray());
                });
                // added for mobile
                if(InputDeviceManager.IsTouch)
                        TouchInputManager.Instance.CancelTapMovement();
                return AttackType.Dialog;
            }
			
            _currentTargets.Clear();
			foreach (var attackable in attackables)
			{
				_currentTargets.Add(attackable.gameObject);
			}
			// added for mobile
			if(InputDeviceManager.IsTouch)
				TouchInputManager.Instance.CancelTapMovement();
			return AttackType.Normal;
		}
		return AttackType.None;
	}
	
	/// <summary>
	/// Explicit targets override the stored list. The returned array is a copy, so it holds only
	/// the responses that arrive while Trigger runs.
	/// </summary>
	public AttackCallbackData[] PerformAttack(AttackData attackData, MonoBehaviour callingScript, GameObject[] targets = null)
	{
		_currentCallbackData.Clear();

		GameObject[] usedTargets;
		if (targets == null)
		{
			// if no targets set by tap
            if (_currentTargets.Count == 0)
            {
				// and no targets found on current position default
				if (!(callingScript is HSMBBStateAttackStandard))
				{
                    Debug.LogError("Current Targets null: Attack Performed from: " + callingScript + "Frame Count: " + Time.frameCount);
				}
                // With nothing to hit, a single AttackCallbackDataNone is returned so callers
                // always get at least one entry.
                _currentCallbackData.Add(new AttackCallbackDataNone());
				return _currentCallbackData.ToArray();
			}

			usedTargets = _currentTargets.ToArray();
		}
		else
		{
			usedTargets = targets;
		}
		foreach (GameObject target in usedTargets)
		{
			// Every target must carry an Attackable, and ReceiveAttackResponse is passed along as
			// its reply channel.
			target.GetComponent<Attackable>().Trigger(attackData, ReceiveAttackResponse);
		}
		return CurrentCallbackData;
	}

	public void ReceiveAttackResponse(EventData data)
	{
		AttackCallbackData attackCallbackData = data as AttackCallbackData;
		if (attackCallbackData != null)
		{
			_currentCallbackData.Add(attackCallbackData);
		}

		// A combo dash response writes its TriggerMode back into the serialized combo dash data,
		// so the next combo dash starts from that mode.
		AttackCallbackDataComboDash attackCallbackDataComboDash = attackCallbackData as AttackCallbackDataComboDash;

		if (attackCallbackDataComboDash != null)
		{
			AttackDataComboDash.TriggerMode = attackCallbackDataComboDash.TriggerMode;
		}
	}
    
	/// <summary>
	/// The sphere is drawn in this object's local space. During play it is mirrored to the back
	/// side when the player's animation is aligned right.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.yellow;
		if (!Application.isPlaying)
		{
			Gizmos.DrawWireSphere(Vector3.forward * _attackNormal.HitCenterDistance, _attackNormal.HitRadius);
		}
		else if (PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this))
		{
			Gizmos.DrawWireSphere(-Vector3.forward * _attackNormal.HitCenterDistance, _attackNormal.HitRadius);
		}
		else
		{
			Gizmos.DrawWireSphere(Vector3.forward * _attackNormal.HitCenterDistance, _attackNormal.HitRadius);
		}
	}
}
