/*
 * Empty parent state for the attack substates; MarineStateAttackExecution resets it when it exits.
 */
using UnityEngine;

public class MarineStateAttack : MarineStateBase
{
    public MarineStateAttack()
    {

    }
}
