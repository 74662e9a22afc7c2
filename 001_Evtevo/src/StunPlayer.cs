/*
 * Stuns the player for _stunDuration and moves them to a point _distance away along the direction
 * from this object to the player, with y set to 0. A player exactly at this position gives a zero
 * direction, so the point is this object's own x and z.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class StunPlayer : Action
{
    [SerializeField]
    private float _stunDuration = default(float);
    
    [SerializeField]
    private float _distance = 4;

    public override void Trigger()
    {
        PlayerInteractions.Instance.Stun(true, _stunDuration);
        var dir = PlayerInteractions.Instance.Player.transform.position - transform.position;

        var dest = transform.position + dir.normalized * _distance;
        dest.y = 0;

        PlayerInteractions.Instance.TeleportPlayer(dest);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, _distance);
    }
}
