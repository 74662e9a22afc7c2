/*
 * Singleton that holds tuning data for three marine kinds. Each MarineUnit pairs a wander movement
 * set and a chase movement set with health, player damage and attack distance.
 */
using System;
using UnitySteer.Examples;
using UnityEngine;

public class MarineGlobalManager : Singleton<MarineGlobalManager>
{
    public MarineUnit MarineNormal;
    public MarineUnit MarineShielded;
    public MarineUnit MarineInvisible;
}

/// <summary>
/// Serializable so the values can be edited in the inspector on the singleton.
/// </summary>
[Serializable]
public class MarineUnit
{
    //Vehicle Values
    public MarineMovementValuesIdle WanderValues;
    public MarineMovementValuesExcited ChaseValues;


    public int Health = 10;
    public float PlayerDamage = 1f;
    public float AttackDistance = 4f;
}

[Serializable]
public class MarineMovementValues
{
    public float Radius = 1f;
    public float Speed = 4f;
    public float Acceleration = 8f;
    public float AngularSpeed = 120f;
}
/// <summary>
/// Neither subclass adds fields, so both carry the same four movement values with the same
/// defaults.
/// </summary>
[Serializable]
public class MarineMovementValuesIdle : MarineMovementValues
{

}

[Serializable]
public class MarineMovementValuesExcited : MarineMovementValues
{

}
