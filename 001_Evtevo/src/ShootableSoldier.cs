/*
 * Soldier variant that passes shot damage on to its SoldierManager and does not use the base
 * health logic.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ShootableSoldier : Shootable
{
    private SoldierManager _manager;

    private void Start()
    {
        _manager = GetComponent<SoldierManager>();
        // Copies the manager's life points into the base health, which also re-arms its
        // lost-all-health flag.
        Health = _manager.LifePoints;
    }

    public override void Trigger(EventData eventData)
    {
        ShotPerformedData shotPerformedData = eventData as ShotPerformedData;

        if (shotPerformedData != null)
        {
            // Damage is truncated to an int, e.g. 2.7 becomes 2.
            _manager.ReceiveDamage((int)shotPerformedData.Damage);
        }
    }
}
