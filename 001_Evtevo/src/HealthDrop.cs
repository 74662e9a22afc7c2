/*
 * When triggered, spawns health collectables at this object's position, their count chosen by
 * HealthProbabilityManager, each pushed out with an impulse.
 */
using UnityEngine;

public class HealthDrop : Evtevo.TriggerSystem.Action
{
    [SerializeField] private CollectableBase _collectablePrefab;
    [SerializeField] private float _spawnImpulse = 5;

    public override void Trigger()
    {
        base.Trigger();
        
        SpawnHealth();
    }

    private void SpawnHealth()
    {
        var count = HealthProbabilityManager.Instance.CaluculateSpawnedHealth();

        for (int i = 0; i < count; ++i)
        {
            // The prefab must be a HealthCollectable for this cast to succeed.
            var collectable = (HealthCollectable)Instantiate(_collectablePrefab, transform.position, Quaternion.identity);
            collectable.AddImpulse(_spawnImpulse);
            collectable.SetSpawned();
        }
    }
}
