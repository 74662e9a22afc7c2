/*
 * Spawns a pooled copy of _object at this object's position, using the prefab's own rotation. The
 * pools are static and keyed by prefab, so all Instantiate components share one pool per prefab.
 */
using System.Collections.Generic;

using Evtevo;
using Evtevo.TriggerSystem;

using UnityEngine;

using Action = Evtevo.TriggerSystem.Action;

public class Instantiate : Action {
    private static Dictionary<GameObject, Pool<GameObject>> _pools = new Dictionary<GameObject, Pool<GameObject>>();

    [SerializeField]
    private GameObject _object;

    public override void Trigger() {
        if( _object == null ) {
            return;
        }

        // The first trigger after a level load empties every pool and clears the flag, so later
        // triggers keep the pools.
        if( PoolManager.LevelWasLoaded ) {
            _pools.Clear();
            PoolManager.LevelWasLoaded = false;
        }

        if( !_pools.ContainsKey( _object ) ) {
            _pools.Add( _object, new Pool<GameObject>( _object, 0, InstantiateManager.Instance.GetContainer( _object.name ) ) );
        }

        _pools[_object].Spawn( transform.position, _object.transform.rotation );
    }
}
