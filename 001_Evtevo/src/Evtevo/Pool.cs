/*
 * Keeps a queue of inactive copies of one prefab, which can be a GameObject or a MonoBehaviour,
 * and hands them out and takes them back instead of instantiating and destroying each time. Spawn
 * dequeues an instance or creates one, activates it, plays its root ParticleSystem, reruns its
 * OnStart children and notifies IPoolable. Despawn can run after a delay; it notifies IPoolable,
 * then deactivates the instance and puts it back in the queue. Instances with a particle system
 * wait in _despawning until their particles die, which a coroutine on PoolManager checks; the
 * constructor creates the PoolManager if none exists. Component lookups for each instance are
 * cached on its first spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evtevo
{
    public class Pool<T> : IPool where T : Object
    {
        private readonly T _prefabToUse;
        /// <summary>
        /// At most one of these two flags is true, since a GameObject is never a MonoBehaviour.
        /// Both are false for any other Object type, and then instances are queued and handed out
        /// with no activation or particle handling.
        /// </summary>
        private bool _isGameObject;
        private bool _isMonoBehaviour;
        /// <summary>
        /// Inactive instances ready to hand out; an instance is either in here, in _despawning, or
        /// out in use.
        /// </summary>
        private Queue<T> _objects = new Queue<T>();
        private Transform _parent;
        /// <summary>
        /// Holds the OnStart and ParticleSystem lookups for each instance, filled the first time
        /// that instance is spawned. DoDespawn reads this cache, so an object must have come from
        /// Spawn before it can be despawned.
        /// </summary>
        private Dictionary<T, PoolComponentHolder> _cache = new Dictionary<T, PoolComponentHolder>();
        /// <summary>
        /// Instances whose particles are still fading out. The duplicate check counts them as
        /// despawned, but they are not yet back in the queue.
        /// </summary>
        private HashSet<T> _despawning = new HashSet<T>();

        public Pool(T prefabToUse, int prespawnCount = 0, Transform parent = null)
        {
            // Delayed despawns and particle-wait coroutines run on PoolManager, so one is created
            // here, hidden in the hierarchy, if none exists yet.
            if (PoolManager.Instance == null)
            {
                var poolManager = new GameObject("_PoolManager");
                poolManager.AddComponent<PoolManager>();
                poolManager.hideFlags = HideFlags.HideInHierarchy;
	        }

            _prefabToUse = prefabToUse;
            var go = prefabToUse as GameObject;
            var mb = prefabToUse as MonoBehaviour;
            _isGameObject = go != null;
            _isMonoBehaviour = mb != null;
            _parent = parent ?? InstantiateManager.GlobalContainer;

            // Each prespawned instance is created inactive and queued, so a count of 3 leaves
            // three instances ready before the first Spawn.
            for (var i = 0; i < prespawnCount; i++)
            {
                CreateNew();
	        }
        }

        public T Spawn()
        {
            bool wasCreated = false;
            // Create a new instance if there is no instance in the pool
            if (_objects.Count == 0)
            {
                // CreateNew queues the new instance, so the Dequeue below returns it.
                CreateNew();
                wasCreated = true;
            }
            T result;
            lock (_objects)
            {
                result = _objects.Dequeue();
            }
            OnStart[] onStarts = null;
            ParticleSystem ps = null;
            if (_isMonoBehaviour)
            {
                var monoBehaviour = result as MonoBehaviour;
                monoBehaviour.gameObject.SetActive(true);
                // Component lookups run once per instance, and later spawns of the same instance
                // reuse the cached array and particle system.
                if (!_cache.ContainsKey(result))
                {
                    onStarts = monoBehaviour.GetComponentsInChildren<OnStart>();
                    ps = monoBehaviour.GetComponent<ParticleSystem>();
                    _cache.Add(result, new PoolComponentHolder(onStarts, ps));
                }
                else
                {
                    var holder = _cache[result];
                    onStarts = holder.OnStarts;
                    ps = holder.ParticleSystem;
                }
            }
            if (_isGameObject)
            {
                var go = result as GameObject;
                go.SetActive(true);
                if (!_cache.ContainsKey(result))
                {
                    onStarts = go.GetComponentsInChildren<OnStart>();
                    ps = go.GetComponent<ParticleSystem>();
                    _cache.Add(result, new PoolComponentHolder(onStarts, ps));
                }
                else
                {
                    var holder = _cache[result];
                    onStarts = holder.OnStarts;
                    ps = holder.ParticleSystem;
                }
            }

            // Only the ParticleSystem on the root object is looked up, not those on children.
            if (ps != null)
            {
                ps.Play();
            }

            // ForceStart runs only when wasCreated is false, which is when the instance was taken
            // from the queue and not created in this call.
            if (onStarts != null && !wasCreated)
            {
                foreach (var onStart in onStarts)
                {
                    onStart.ForceStart();
                }
            }

            var poolable = result as IPoolable;
            if (poolable != null)
            {
                poolable.Spawn();
            }
            return result;
        }

        /// <summary>
        /// The transform is set after Spawn has already activated the instance, played its
        /// particles and called IPoolable.Spawn, so those steps run before the object is moved.
        /// </summary>
        public T Spawn(Vector3 position, Quaternion rotation)
        {
            var result = Spawn();
            if (_isGameObject)
            {
                var go = result as GameObject;
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            if (_isMonoBehaviour)
            {
                var mb = result as MonoBehaviour;
                mb.transform.position = position;
                mb.transform.rotation = rotation;
            }
            return result;
        }

        public void Despawn(T @object, float delay = 0f)
        {
            // A delayed despawn is only scheduled when a PoolManager exists. The callback skips
            // objects destroyed in the meantime, because Unity's null check is true for destroyed
            // objects.
            if (delay > 0.0f)
            {
                if (PoolManager.Instance != null)
                {
                    PoolManager.Instance.DelayExec(delay, () =>
                    {
                        if (@object != null)
                            DoDespawn(@object);
                    });
            }
            }
            else
            {
                DoDespawn(@object);
            }

        }

        private void DoDespawn(T @object)
        {
            if (@object == null)
            {
                Debug.LogError("Despawn: object is null!");
                return;
            }
            // An object that is already queued or still waiting on its particles is rejected, so
            // despawning twice never queues it twice.
            if (_objects.Contains(@object) || _despawning.Contains(@object))
            {
                Debug.LogError("Despawn: object already despawned!");
                return;
            }

            var poolable = @object as IPoolable;
            if (poolable != null)
            {
                poolable.Despawn();
            }

            // Check for a PS module and don't return it to the pool until its finished!
            ParticleSystem ps = null;
            if (_isMonoBehaviour)
            {
                var monoBehaviour = @object as MonoBehaviour;
                ps = _cache[@object].ParticleSystem;
                if (ps != null)
                {
                    // Stop(true) also stops child systems. The object stays active so the
                    // remaining particles can finish, and only then is it deactivated and queued.
                    ps.Stop(true);
                    _despawning.Add(@object);
                    PoolManager.Instance.StartCoroutine(WaitForParticlesToFinish(ps, () =>
                    {
                        monoBehaviour.gameObject.SetActive(false);
                        _despawning.Remove(@object);
                        _objects.Enqueue(@object);
                    }));
                }
                else
                {
                    monoBehaviour.gameObject.SetActive(false);
                }
            }
            if (_isGameObject)
            {
                var go = @object as GameObject;
                ps = _cache[@object].ParticleSystem;
                if (ps != null)
                {
                    ps.Stop(true);
                    _despawning.Add(@object);
                    PoolManager.Instance.StartCoroutine(WaitForParticlesToFinish(ps, () =>
                    {
                        go.gameObject.SetActive(false);
                        _despawning.Remove(@object);
                        _objects.Enqueue(@object);
                    }));
                }
                else
                {
                    go.SetActive(false);
                }
            }
            // ps is non-null only when a coroutine above took over the requeue. Otherwise,
            // including for prefab types that are neither GameObject nor MonoBehaviour, the object
            // goes back into the queue at once.
            if (ps == null)
            {
                _objects.Enqueue(@object);
            }
        }

        IEnumerator WaitForParticlesToFinish(ParticleSystem particleSystem, System.Action action)
        {
            // IsAlive is polled every 0.1 seconds, so the requeue can come up to that long after
            // the last particle dies.
            while (particleSystem.IsAlive())
                yield return new WaitForSeconds(0.1f);
            action();
        }

        /// <summary>
        /// Each instance is deactivated and parented before it is queued, and gets a PoolMarker
        /// that points back to this pool.
        /// </summary>
        private void CreateNew()
        {
            var newInstance = (T)Object.Instantiate(_prefabToUse);
            if (_isMonoBehaviour)
            {
                var mb = newInstance as MonoBehaviour;
                mb.gameObject.SetActive(false);
                mb.transform.parent = _parent;
                mb.gameObject.AddComponent<PoolMarker>().Pool = this;
            }
            else if (_isGameObject)
            {
                var go = newInstance as GameObject;
                go.SetActive(false);
                go.transform.parent = _parent;
                go.AddComponent<PoolMarker>().Pool = this;
            }
            _objects.Enqueue(newInstance);
        }

        /// <summary>
        /// Untyped entry point for IPool callers; an object that is not a T is ignored without any
        /// message.
        /// </summary>
        public void DespawnAny(Object @object, float delay = 0f)
        {
            if (@object is T)
            {
                Despawn(@object as T, delay);
            }
        }

        /// <summary>
        /// Only instances waiting in the queue are destroyed; spawned ones and those still in
        /// _despawning are left alone.
        /// </summary>
        public void Destroy()
        {
            foreach (var instance in _objects)
            {
                if(_isMonoBehaviour)
                {
                    var mb = instance as MonoBehaviour;

                    if(mb != null)
                        Object.Destroy(mb.gameObject);
                }
                if (_isGameObject)
            {
                    var go = instance as GameObject;

                    if(go != null)
                        Object.Destroy(go);
            }
        }
    }
}

    /// <summary>
    /// Lookups cached for each instance, stored in Pool's _cache.
    /// </summary>
    public class PoolComponentHolder
    {
        public OnStart[] OnStarts;
        public ParticleSystem ParticleSystem;

        public PoolComponentHolder(OnStart[] onStarts, ParticleSystem particleSystem)
        {
            OnStarts = onStarts;
            ParticleSystem = particleSystem;
        }
    }
}
