/*
 * Moves a projectile for a ProjectileEmitter: Init must set the emitter and prefab before Spawn or
 * any collision, since every outcome is reported through _emitter. Spawn faces the direction, sets
 * the velocity once and schedules expiry after _timeToLive; leaving the view also reports expiry.
 * On a trigger the emitter picks the hit type; Damage or NoDamage fires the matching effect object
 * and marks the projectile dead, so later triggers are ignored until the next Spawn, while any
 * other result leaves it live.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField] private float _speed;
    [SerializeField] private float _timeToLive;
    [SerializeField] private GameObject _onHitDamage;
    [SerializeField] private GameObject _onHitNoDamage;

    private Vector3 _direction = Vector3.zero;
    private ProjectileEmitter _emitter;
    private Projectile _projectilePrefab;
    private bool _dead;

    private void OnBecameInvisible()
    {
        _emitter.OnProjectileExpire(this, _projectilePrefab);
    }
	
    protected void FixedUpdate()
    {
    }

    protected void OnTriggerEnter(Collider other)
    {

        if (gameObject.activeSelf && !_dead)
        {
            switch (_emitter.OnProjectileHit(this, other.gameObject, _projectilePrefab))
            {
                case ProjectileEmitter.HitType.Damage:
                    OnHit(true);
                    break;
                case ProjectileEmitter.HitType.NoDamage:
                    OnHit(false);
                    break;
            }
        }
    }

    public void Init(ProjectileEmitter emitter, Projectile projectilePrefab)
    {
        _projectilePrefab = projectilePrefab;
        _emitter = emitter;
    }

    public void Spawn(Vector3 direction)
    {
        _dead = false;
        _direction = direction;
        transform.LookAt(transform.position + direction);

        this.DelayExec(_timeToLive, () =>
        {
            _emitter.OnProjectileExpire(this, _projectilePrefab);
        }, false, true);

        rigidbody.velocity = _direction * _speed;
    }

    public void OnHit(bool damage)
    {
        (damage ? _onHitDamage : _onHitNoDamage).Trigger(this);
        _dead = true;
    }
}
