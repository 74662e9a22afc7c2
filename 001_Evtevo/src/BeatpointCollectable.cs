/*
 * Collectable beatpoint that, when the player enters its trigger, fires _onCollect and reports its
 * id and count to the beatpoint manager.
 */
using UnityEngine;

public class BeatpointCollectable : CollectableBase, IBeatpointId
{
    [InspectorReadOnly]
    [SerializeField]
    protected int _id;

    [SerializeField, InspectorComment("This value is only used when directly placed in a scene - when spawned as a prefab from a BeatpointDrop script this will be ignored and the default value 1 will be used!", 0.8f, 0.8f, 0.8f, false)]
    protected int _beatpointCount = 1;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int BeatpointCount
    {
        // Spawned instances always count as 1; only scene-placed ones use _beatpointCount.
        get { return _spawned ? 1 : _beatpointCount; }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == PlayerInteractions.Instance.Player)
        {
            // Other colliders entering the trigger are ignored.
            TriggerUtility.Trigger(_onCollect, this);
            OnCollected();
        }
    }

    protected override void FixedUpdate()
    {
        //void, nothing should happen here
    }

    protected override void OnCollected()
    {
        // The manager receives the count from BeatpointCount, so a spawned beatpoint reports 1.
        Singleton<Managers.BeatpointManager>.Instance.SetCollected(Id, BeatpointCount);
    }
}
