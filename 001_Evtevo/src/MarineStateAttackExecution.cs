/*
 * A straight-line lunge at the player. Enter samples the player position once, pulls it back to
 * where a nav mesh raycast is blocked, turns toward it and clears the agent path. Each fixed step,
 * Execute moves the agent directly and sets AttackFinished when the marine touches the player,
 * comes within 1 unit of the sample point, or gets further than _maxAttackRadius from where it
 * started. Touching the player knocks it back, adds drag and deals damage. Exit resets the parent
 * attack state.
 */
using UnityEngine;

public class MarineStateAttackExecution : MarineStateBase
{
    public bool AttackFinished { get; private set; }

    public MarineStateAttack StateAttack { get; private set; }

    [SerializeField]
    private float _attackVelocity = 1f;
    [SerializeField]
    private AnimationCurve _playerDragForce;
    [SerializeField]
    private float _playerBounceBackVelocity = 25f;
    
    [SerializeField]
    private float _maxAttackRadius = 10f;

    [SerializeField]
    private LayerMask _playerLayer;    

    [SerializeField]
    private bool _showDebug;

    public override void Start()
    {
        base.Start();

        StateAttack = transform.parent.GetComponent<MarineStateAttack>();
        if (StateAttack == null)
        {
            Debug.LogError("MarineStateAttack not found", this.gameObject);
        }

        // The sphere radius is used in Execute to detect contact with the player.
        SphereCollider sc = (SphereCollider)Manager.collider;
        if (sc == null)
        {
            Debug.LogError("Marine Collider not found: ", this.gameObject);
        }
        _marineColliderRadius = sc.radius;
    }

    Vector3 _toPlayer;
    Vector3 _playerSamplePosition;

    Vector3 _startPosition;
    NavMeshHit _navMeshHit;
    float _marineColliderRadius;

    protected override void Enter()
    {
        base.Enter();

        AttackFinished = false;

        _playerSamplePosition = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);

        // NavMesh.Raycast returns true when the walkable line is blocked, and then the lunge
        // target becomes the blocking point, so the target stays on walkable ground.
        if (NavMesh.Raycast(Manager.transform.position, _playerSamplePosition, out _navMeshHit, Manager._agent.walkableMask))
        {
            _playerSamplePosition = _navMeshHit.position;
        }

        // Direction and start point are fixed here, so the lunge does not follow a moving player.
        _toPlayer = _playerSamplePosition - Manager.transform.position;
        _startPosition = Manager.transform.position;
        Manager.transform.rotation = Quaternion.LookRotation(_toPlayer.normalized);
        Manager._agent.ResetPath();
    }

    protected override void Execute()
    {
        base.Execute();

        Vector3 currenPosition = Manager.transform.position;
        // E.g. _attackVelocity 1 with a fixed step of 0.02 moves 0.02 units per step.
        Vector3 moveToVector = _toPlayer.normalized * _attackVelocity * Time.fixedDeltaTime;

        // Hit Player
        Collider[] firstTimeHit = Physics.OverlapSphere(Manager.transform.position, _marineColliderRadius + 0.1f, _playerLayer.value);
        if (firstTimeHit.Length > 0)
        {
            AttackFinished = true;
            HitAction();
            return;
        }

        // Hit PlayerSamplePoint            
        if (Vector3.Distance(_playerSamplePosition, currenPosition) < 1f)
        {
            AttackFinished = true;
            return;
        }

        // E.g. _maxAttackRadius 10: once the marine is more than 10 units from where the lunge
        // began, the attack ends without a hit.
        if (Vector3.Distance(Manager.transform.position, _startPosition) > _maxAttackRadius)
        {
            AttackFinished = true;
            return;
        }

        // Agent.Move shifts the agent without a path, which Enter cleared.
        Manager._agent.Move(moveToVector);
    }

    protected override void Exit()
    {
        base.Exit();

        StateAttack.ResetToInitialState(null, false);
    }

    /// <summary>
    /// The direction is flattened after normalizing, so its horizontal length is under 1 when the
    /// player is above or below the marine.
    /// </summary>
    void HitAction()
    {
        AttackFinished = true;
        Vector3 direction = PlayerInteractions.Instance.Player.transform.position - this.transform.position;
        direction.Normalize();
        direction.y = 0;
        PlayerInteractions.Instance.SetExternalJumpVelocity(direction, _playerBounceBackVelocity);
        PlayerInteractions.Instance.AddDragForce(this.gameObject, _playerDragForce);
        PlayerInteractions.Instance.ReceiveDamage(Manager._localPlayerDamage, this.gameObject);
    }

    void OnDrawGizmos()
    {
        if (_showDebug)
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
            Gizmos.DrawWireSphere(transform.position, _maxAttackRadius);
        }
    }
}
