// The game's own soldier steering values (missing from the first commit), written from SoldierManager and SoldierLevelManager.
using System;

/// <summary>
/// One set of limits that SoldierManager copies onto its SoldierVehicle.
/// </summary>
[Serializable]
public class SoldierVehicleValues
{
    public float _maxSpeed = 1f;
    public float _maxForce = 10f;
    public float _maxDegreesDelta = 20f;
}
