/*
 * Before the base class loads the saved data, sets the marine's health back to its unit type's
 * UnitSettings.Health.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class MarineSave : DestroyableSave
{

    public override void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        MarineManager mManager = GetComponent<MarineManager>();
        mManager._localHealth = mManager.UnitSettings.Health;

        base.Load(savedData, fromCheckpoint);
    }
}
