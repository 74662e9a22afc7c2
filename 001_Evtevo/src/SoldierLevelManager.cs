// The game's own per-level soldier tuning (missing from the first commit), written from SoldierManager, SoldierOnPunch and SoldierStateAttack.
using UnityEngine;

/// <summary>
/// The values every soldier of the level reads when it starts: its life, how far it notices,
/// forgets and attacks the player, the damage it deals and its two sets of steering limits.
/// </summary>
public class SoldierLevelManager : Singleton<SoldierLevelManager>
{
    [SerializeField]
    private int _lifePoints = 1;

    [SerializeField]
    private float _playerDamage = 1f;

    [SerializeField]
    private float _respondToPlayerDistance = 9f;

    [SerializeField]
    private float _forgetPlayerDistance = 16f;

    [SerializeField]
    private float _attackDistance = 2.5f;

    [SerializeField]
    private SoldierVehicleValues _startingSoldierVehicleValues = new SoldierVehicleValues();

    [SerializeField]
    private SoldierVehicleValues _increasedSoldierVehicleValues = new SoldierVehicleValues();

    public int LifePoints { get { return _lifePoints; } }
    public float PlayerDamage { get { return _playerDamage; } }
    public float RespondToPlayerDistance { get { return _respondToPlayerDistance; } }
    public float ForgetPlayerDistance { get { return _forgetPlayerDistance; } }
    public float AttackDistance { get { return _attackDistance; } }
    public SoldierVehicleValues StartingSoldierVehicleValues { get { return _startingSoldierVehicleValues; } }
    public SoldierVehicleValues IncreasedSoldierVehicleValues { get { return _increasedSoldierVehicleValues; } }
}
