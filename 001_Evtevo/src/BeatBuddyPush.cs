/*
 * Action that pushes along a flat direction taken from this object's yaw, with strength over time
 * from the _force curve, but only while the object and component are active.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatbuddyPush Action")]
public class BeatBuddyPush : Evtevo.TriggerSystem.Action {
    [SerializeField] private AnimationCurve _force;

    public override void Trigger()
    {
		if (!this.gameObject.activeSelf || !this.enabled)
		{
			return;
		}
        // Yaw minus 90 degrees becomes (cos, 0, sin): yaw 90 gives (1,0,0), yaw 0 gives (0,0,-1).
        float angle = (transform.rotation.eulerAngles.y - 90);
        Vector3 dir = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), 0, Mathf.Sin(Mathf.Deg2Rad * angle));
Debug.Log("Pushing BeatBuddy  dir: " + dir);
        PlayerInteractions.Instance.AddTimeDependentForce(gameObject, dir, _force);
    }
}
