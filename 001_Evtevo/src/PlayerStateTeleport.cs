/*
 * Implements a serializable player state with a maximum speed of zero and empty Execute,
 * FixedExecute and Exit hooks.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerStateTeleport : IPlayerState
{
    public float MaxSpeed { get { return 0; } }

    public void Enter()
    {
        Vector3 newPos = Camera.main.transform.position;
        newPos.y -= 100;
    }

    public void Execute()
    {
    }

    public void FixedExecute()
    {
    }

    public void Exit()
    {
    }
}
