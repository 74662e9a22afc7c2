/*
 * Singleton that Pool runs its coroutines and delayed despawns on; waking it sets LevelWasLoaded.
 */
using UnityEngine;

public class PoolManager : Singleton<PoolManager>
{
    static public bool LevelWasLoaded { get; set; }

    protected override void Awake()
    {
        base.Awake();
        LevelWasLoaded = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
