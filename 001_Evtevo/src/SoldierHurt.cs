/*
 * Applies a fixed amount of damage to the nearest SoldierManager, found on this object or one of
 * its ancestors, when triggered.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SoldierHurt : Action  
{
    [SerializeField] 
    private int _hitPoints;
    
    // manager
    private SoldierManager _manager;

    //get references
    private void Start()
    {
        GetSoldierManager(transform);
    }

    //go up the hierarchy to find soldierManager
    private void GetSoldierManager(Transform parent)
    {
        SoldierManager manager = parent.GetComponent<SoldierManager>();
        if (manager != null)
        {
            _manager = manager;
        }
        else
        {
            // The search starts at this object, so a manager on the same object is used before one
            // on a parent.
            GetSoldierManager(parent.parent);
        }
    }

    public override void Trigger()
    {
        _manager.ReceiveDamage(_hitPoints);
    }
}
