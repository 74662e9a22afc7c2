/*
 * Drives a soldier's attack in two phases: a stun wind-up, where the vehicle cannot move and keeps
 * turning toward the player, then a jump toward the point the player stood on when the wind-up
 * ended. Enter resets the phase, both timers and the Finished flag, and Execute advances them each
 * frame. During the jump, coming within hit distance of the player's live position applies
 * knockback, drag and damage and ends the attack. Reaching the sampled point, the jump call
 * returning false, or the fallback timer running out also set Finished, which a transition reads
 * to leave the state.
 */
using UnityEngine;


public class SoldierStateAttack : SoldierStateBase 
{
	enum SoldierAttackState
	{
		Stun,
		Attack,
		Fallback
	}

	[SerializeField] private GameObject _onAttack;
	[SerializeField] float _jumpSpeed = 12f;
	[SerializeField] private float _hitDistance = 13f;
	[SerializeField] private float _playerBounceBackVelocity = 25f;
	/// <summary>
	/// Read once in Start from the level manager and kept as a plain float for every later hit.
	/// </summary>
	private float _playerDamage;
	[SerializeField] private AnimationCurve _playerDragForce;
	[SerializeField] private float _stunTime = 0.5f;
	/// <summary>
	/// Not serialized, so every soldier gets half a second of jump phase before the fallback ends
	/// it.
	/// </summary>
	private float _fallBackTime = 0.5f;
	[SerializeField] private bool _showDebug = false;
    [SerializeField, InspectorComment("Stun In Attack: \nAttack: Manager JumpTo playerPosition", hideField: true)]
    private bool _commentVariable;

	private bool _finished;
	public bool Finished { get { return _finished; }}
	private float _steerForTargetWeightTemp;
	/// <summary>
	/// Captured at the end of the stun with y set to 0; the jump keeps aiming here even if the
	/// player moves.
	/// </summary>
	private Vector3 _playerSamplePosition;
	private SoldierAttackState _state;
	private float _stunTimeTemp;
	private float _fallBackTimeTemp;

	protected override void Awake()
	{
		base.Awake();
		Manager.AddState(this);
	}

	public override void Start()
	{
		base.Start();
		_playerDamage = Singleton<SoldierLevelManager>.Instance.PlayerDamage;
	}

	protected override void Enter()
	{
		base.Enter();
		_finished = false;
		_state = SoldierAttackState.Stun;
		_stunTimeTemp = _stunTime;
		_fallBackTimeTemp = _fallBackTime;
		Manager.Vehicle.CanMove = false;
	}

	protected override void Execute()
	{
		base.Execute();
		if(_state == SoldierAttackState.Stun)
		{
			Manager.Vehicle.LookAtPlayer();
			_stunTimeTemp -= Time.deltaTime;
			if(_stunTimeTemp <= 0)
			{
				_playerSamplePosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
				_playerSamplePosition.y = 0;
				Manager.Vehicle.CanMove = true;
				TriggerUtility.Trigger(_onAttack, this);
				_state = SoldierAttackState.Attack;
			}
		}
		else
		{
			bool jumpFinished = Manager.JumptoPosition(_jumpSpeed, _playerSamplePosition);
			if(!jumpFinished)
				_finished = true;

			Vector3 playerPosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
			if(Vector3.Distance(playerPosition, Manager.transform.position) < _hitDistance)
			{
				HitAction();
			}
			if(Vector3.Distance(Manager.transform.position, _playerSamplePosition) < 1)
			{
				_finished = true;
			}
			// This timer only runs in the jump branch, so with the defaults an attack lasts at
			// most about 0.5 s of stun plus 0.5 s of jump.
			_fallBackTimeTemp -= Time.deltaTime;
			if(_fallBackTimeTemp <= 0)
			{
				Debug.LogError("Soldier Attack Fallback");
				_finished = true;
			}
		}
	}

	private void HitAction()
	{
		_finished = true;
		Vector3 direction = PlayerInteractions.Instance.Player.transform.position - transform.position;
		direction.Normalize();
		direction.y = 0;
		PlayerInteractions.Instance.SetExternalJumpVelocity(direction, _playerBounceBackVelocity);

		PlayerInteractions.Instance.AddDragForce(gameObject, _playerDragForce);

		PlayerInteractions.Instance.ReceiveDamage(_playerDamage, gameObject);
	}

	private void OnDrawGizmos()
	{
		if(!_showDebug)
			return;
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, _hitDistance);
	}
}
