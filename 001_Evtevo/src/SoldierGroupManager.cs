// The game's own soldier group (missing from the first commit), written from SoldierManager and SoldierAttack.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the soldiers below it (each registers itself at Start) and sends them all to attack.
/// </summary>
public class SoldierGroupManager : MonoBehaviour
{
    private readonly List<SoldierManager> _soldierManagers = new List<SoldierManager>();

    public void AddManager(SoldierManager manager)
    {
        if (!_soldierManagers.Contains(manager))
        {
            _soldierManagers.Add(manager);
        }
    }

    /// <summary>
    /// Dead soldiers are skipped; the others leave wandering for the attack at their next update.
    /// </summary>
    public void Attack()
    {
        foreach (SoldierManager soldier in _soldierManagers)
        {
            if (soldier != null)
            {
                soldier.ExternalAttackTriggered = true;
            }
        }
    }
}
