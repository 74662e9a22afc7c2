/*
 * Heals the player by _health when this collectable is picked up.
 */
using UnityEngine;

public class HealthCollectable : CollectableBase
{
    [SerializeField] private float _health = 1f;

    protected override void OnCollected()
    {
        PlayerInteractions.Instance.Heal(_health, true);
    }
}
