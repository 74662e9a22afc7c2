/*
 * Soldier transition that fires whenever the F key is held down.
 */
using UnityEngine;

public class SoldierTWanderFindTest : SoldierTransitionsBase {

    public override bool IsTriggered()
    {
        return Input.GetKey(KeyCode.F);
    }
}
