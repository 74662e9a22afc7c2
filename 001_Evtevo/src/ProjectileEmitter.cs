using System;
using System.Collections.Generic;
using System.Linq;
using Evtevo.TriggerSystem;
using UnityEngine;
using Action = Evtevo.TriggerSystem.Action;

[ExecuteInEditMode]
public class ProjectileEmitter : Action
{
    public enum HitType
    {
        NoHit,
        Damage,
        NoDamage
    }

    [SerializeField]
    private LayerMask _onlyHitLayers = -1;

    [SerializeField]
    private LayerMask _dontTriggerShootableLayers = 0;

    [SerializeField]
    private Vector2 _direction;

    [SerializeField]
    private Transform[] _targets;

    [SerializeField]
    private float _impactDamage;

    [SerializeField]
    private float _impactRadius;

    [SerializeField]
    private Projectile _projectile;

    [SerializeField]
    private bool _singleHit;

    [SerializeField]
    private Collider[] _ignoreColliders;

    [SerializeField]
    private bool _explodeOnBulletExpire;

    private List<Projectile> _allProjectiles = new List<Projectile>();
    private Dictionary<Projectile, Stack<Projectile>> _projectiles = new Dictionary<Projectile, Stack<Projectile>>();

    private Transform[] _currentTargets;

    public Projectile Projectile
    {
        get { return _projectile; }
        set { _projectile = value; }
    }

    protected void OnDisable()
    {
        Cleanup();
    }

    private void OnDestroy()
    {
        Cleanup();
    }

    private void Start()
    {
        _currentTargets = _targets;
    }

    public override void Trigger()
    {
        Emit();
    }
    
    /// <summary>Called when a projectile hits something.</summary>
    /// <param name="projectile">The projectile that hit.</param>
    /// <param name="hit">The gameobject that was hit.</param>
    /// <param name="projectilePrefab">The prefab that was used to instantiate this projectile, used for pooling.</param>
    /// <returns>The hit type.</returns>
    public HitType OnProjectileHit(Projectile projectile, GameObject hit, Projectile projectilePrefab)
	{
		// Ignore hit
		if (_ignoreColliders != null && _ignoreColliders.Contains(hit.collider))
	    {
            return HitType.NoHit;
	    }

		// Not hit layer
	    if ((_onlyHitLayers & (1 << hit.layer)) == 0)
	    {
            return HitType.NoHit;
	    }

        Vector3 projectilePosition = projectile.transform.position;
		
	    bool hitShootable = false;
	    if ((_dontTriggerShootableLayers & (1 << hit.layer)) == 0)
	    {
			// Single hit
		    if (_singleHit)
		    {
			    hitShootable = TriggerUtility
				    .Trigger<Shootable>(hit.THToSingleArray(), this, new ShotPerformedData(_impactDamage));
		    }
		    else
		    {
			    hitShootable = PerformImpact(projectilePosition);
		    }
	    }

        if (gameObject != null)
        {
            this.DelayExec(0f, () =>
            {
                Stack<Projectile> stack = _projectiles[projectilePrefab];
                // If this is for some reason called a second time, ignore
                if (stack.Contains(projectile))
                    return;
                if (projectile == null)
                    return;
                
                projectile.gameObject.SetActive(false);
                projectile.transform.position = transform.position;
                stack.Push(projectile);
            });
        }

	    return hitShootable ? HitType.Damage : HitType.NoDamage;
	}
    
    public void OverrideTargets(params Transform[] targets)
    {
        _currentTargets = targets ?? _targets;
    }

    /// <summary>Called when a projectile expires (the end of its lifetime).</summary>
    /// <param name="projectile">The projectile that expired.</param>
    /// <param name="projectilePrefab">The prefab that was used to instantiate this projectile, used for pooling.</param>
    public void OnProjectileExpire(Projectile projectile, Projectile projectilePrefab)
    {
		if (projectile == null)
			return;
		
		var stack = _projectiles[projectilePrefab];

        // If this is for some reason called a second time, ignore
        if (stack.Contains(projectile))
            return;

        if (_explodeOnBulletExpire)
	    {
			Vector3 projectilePosition = projectile.transform.position;
			PerformImpact(projectilePosition);
			projectile.OnHit(false);
	    }
		
        projectile.gameObject.SetActive(false);
        projectile.transform.position = transform.position;
        stack.Push(projectile);
    }
    
    public void ClearProjectiles()
    {
    }
    
    private void Cleanup()
    {
        foreach (var projectile in _allProjectiles)
        {
            if (projectile != null && projectile.gameObject != null)
                Destroy(projectile.gameObject);
        }
        _allProjectiles.Clear();
        var projectileKeys = _projectiles.Keys;
        // ReSharper disable once LoopCanBeConvertedToQuery
        foreach (var projectileKey in projectileKeys)
        {
            _projectiles[projectileKey].Clear();
        }
    }

    private void Emit()
    {
        if (Projectile == null)
            return;

        if (_currentTargets == null || _currentTargets.Length == 0)
        {
            Vector3 direction = _direction.THToVector3();
            direction = transform.TransformDirection(direction);
            SpawnProjectile(direction);
        }
        else
        {
            foreach (var target in _currentTargets)
            {
                if (target != null)
                {
                    SpawnProjectile((target.position - transform.position).normalized);
                }
            }
        }
    }

    private void SpawnProjectile(Vector3 direction)
    {
#if UNITY_EDITOR
        if (!UnityEditor.EditorApplication.isPlaying)
        {
            GameObject temp = Instantiate(Projectile.gameObject) as GameObject;
            temp.transform.position = transform.position;
            temp.transform.rotation = Projectile.transform.rotation;
            Projectile projectile = temp.GetComponent<Projectile>();
            projectile.Init(this, Projectile);
            projectile.Spawn(direction);
            return;
        }
#endif

        if (!_projectiles.ContainsKey(_projectile))
        {
            _projectiles.Add(_projectile, new Stack<Projectile>());
        }

        Projectile projectileInstance;

        // If pool for spawnerprefab is empty, create new projectile
        var projectileStack = _projectiles[_projectile];
        if (projectileStack.Count == 0)
        {
            projectileInstance = Instantiate(Projectile, transform.position, Projectile.transform.rotation) as Projectile;
            projectileInstance.transform.parent = Singleton<InstantiateManager>.Instance.GetContainer(name);
            projectileInstance.Init(this, _projectile);
            _allProjectiles.Add(projectileInstance);
        }
        // Otherwise, pool the old one
        else
        {
            projectileInstance = projectileStack.Pop();
            projectileInstance.transform.position = transform.position;
        }

        projectileInstance.gameObject.SetActive(true);
        projectileInstance.Spawn(direction);
    }

	/// <summary> Performs the projectile impact. Damages everything within its radius. </summary>
    private bool PerformImpact(Vector3 position)
    {
	    // Get all GameObjects in range
	    GameObject[] hits = Physics.OverlapSphere(position, _impactRadius, _onlyHitLayers)
			.Select(c => c.gameObject)
			.Distinct()
			.ToArray();

	    ShotPerformedData triggerData = new ShotPerformedData(_impactDamage);

	    return TriggerUtility.Trigger<Shootable>(hits, this, triggerData);
    }
}
