// The game's own in-place particle burst (missing from the first commit), written from BubbleSource and its sibling EmitParticles.
using Evtevo.TriggerSystem;
using UnityEngine;

/// <summary>
/// Like EmitParticles, but emits a random count of particles, between min and max, from the
/// particle system placed on this object (its forward is the direction they fly).
/// </summary>
public class EmitParticlesStatic : Action
{
    [SerializeField]
    private ParticleSystem _particleSystem;
    [SerializeField]
    private int _minAmount = 8;
    [SerializeField]
    private int _maxAmount = 12;

    public override void Trigger()
    {
        if (_particleSystem == null)
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }
        if (_particleSystem != null)
        {
            _particleSystem.Emit(Random.Range(_minAmount, _maxAmount + 1));
        }
    }
}
