// The game's own particle spawner (missing from the first commit), written from EmitParticles.
using System.Collections.Generic;
using Evtevo;
using UnityEngine;

/// <summary>
/// Bursts of particles from pooled copies of particle system prefabs: a copy is placed, emits, and
/// goes back to its pool once its particles have died.
/// </summary>
public class ParticleManager : Singleton<ParticleManager>
{
    private readonly Dictionary<GameObject, Pool<GameObject>> _pools = new Dictionary<GameObject, Pool<GameObject>>();

    /// <summary>
    /// Emits between minAmount and maxAmount particles (both included) at the position; a
    /// rotationY of -1 keeps the prefab's own rotation, any other value turns the copy to that yaw.
    /// </summary>
    public void SpawnParticles(Vector3 position, int minAmount, int maxAmount, GameObject particlePrefab, float rotationY)
    {
        if (particlePrefab == null)
        {
            return;
        }
        Pool<GameObject> pool;
        if (!_pools.TryGetValue(particlePrefab, out pool))
        {
            pool = new Pool<GameObject>(particlePrefab, 0, transform);
            _pools.Add(particlePrefab, pool);
        }
        Quaternion rotation = rotationY < 0 ? particlePrefab.transform.rotation : Quaternion.Euler(0, rotationY, 0);
        GameObject particles = pool.Spawn(position, rotation);
        ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();
        if (particleSystem != null)
        {
            particleSystem.Emit(Random.Range(minAmount, maxAmount + 1));
        }
        // The pool stops the emission at once and keeps the copy until its particles are gone.
        pool.Despawn(particles);
    }

    protected override void OnDestroy()
    {
        foreach (Pool<GameObject> pool in _pools.Values)
        {
            pool.Destroy();
        }
        _pools.Clear();
        base.OnDestroy();
    }
}
