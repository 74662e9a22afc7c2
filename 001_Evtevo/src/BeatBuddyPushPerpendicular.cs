/*
 * Action that pushes along (cos, 0, sin) of its yaw minus 90 degrees, so yaw 90 pushes along +X,
 * with strength shaped over time by the _force curve.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatbuddyPushPerpendicular Action")]
public class BeatBuddyPushPerpendicular : Evtevo.TriggerSystem.Action {
    [SerializeField] private AnimationCurve _force;

    public override void Trigger()
    {
        float angle = (transform.rotation.eulerAngles.y - 90);
        Vector3 dir = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), 0, Mathf.Sin(Mathf.Deg2Rad * angle));
        PlayerInteractions.Instance.AddTimeDependentForce(gameObject, dir, _force);
    }
}
