/*
 * Destroyable save that first moves the soldier to its SoldierManager return position, then
 * applies the saved destroyed flag through the base Load.
 */
using UnityEngine;

public class SoldierSave : DestroyableSave
{
    public override void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        base.transform.position = base.GetComponent<SoldierManager>().ReturnPosition;
        base.Load(savedData, fromCheckpoint);
    }
}
