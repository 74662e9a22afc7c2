/*
 * Triggering assigns _projectilePrefab as the Projectile of the given ProjectileEmitter.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ChangeProjectile : Action
{
	[SerializeField]
	private ProjectileEmitter _emmiter;

	[SerializeField]
	private Projectile _projectilePrefab;

	public override void Trigger()
	{
		_emmiter.Projectile = _projectilePrefab;
	}
}
