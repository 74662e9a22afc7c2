/*
 * Serves as the default player state: each IPlayerState hook is an empty virtual method to
 * override, and MaxSpeed exposes the inspector value.
 */
using UnityEngine;

public class PlayerStateBaseClass : IPlayerState 
{
    [SerializeField]
    protected AnimationCurve _inputForceMultiplier;

    [SerializeField]
    protected float _maxSpeed;

    [SerializeField]
    protected float _maxDegreesDelta = 100;

	public virtual void Enter() {}
	public virtual void Execute() {}
    public virtual void FixedExecute() {}
    public virtual void Exit() {}
    public float MaxSpeed { get { return _maxSpeed; } }

}
