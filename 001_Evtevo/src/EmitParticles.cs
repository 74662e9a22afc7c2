/*
 * Spawns a random number of particles from a prefab at this object's position.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class EmitParticles : Action
{
    [SerializeField]
    private GameObject _particlePrefab;
    [SerializeField]
    private bool _useRotation;
    [SerializeField]
    private int _minAmount = 8;
    [SerializeField]
    private int _maxAmount = 12;

    public override void Trigger()
    {
        // With _useRotation set, the object's y angle is passed; otherwise -1f. The min and max
        // counts are passed unchanged to ParticleManager.
        Singleton<ParticleManager>.Instance.SpawnParticles(transform.position, _minAmount, _maxAmount, _particlePrefab, _useRotation ? transform.eulerAngles.y : -1f);
    }
}
