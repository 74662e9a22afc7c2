/*
 * Action that passes the serialized _damage to PlayerInteractions.ReceiveDamage each time it
 * fires, naming this game object as the source.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/BeatbuddyHurt Action")]
public class BeatBuddyHurt : Evtevo.TriggerSystem.Action {
    [InspectorCommentAttribute("Set to over 5000 (i.e. 9000) to insta kill player even if he is still in invul state", 0.800f, 0.800f, 0.800f)]
    [SerializeField] private int _damage;

    public override void Trigger()
    {
        PlayerInteractions.Instance.ReceiveDamage(_damage, gameObject);
    }
}
