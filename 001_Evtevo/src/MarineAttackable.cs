/*
 * Attackable for marines. It hands incoming attack data to the MarineManager on the same object.
 * It then reports through the callback whether damage was received, using a callback type that
 * matches the attack type.
 */
using Evtevo.StateSystem;
using Evtevo.TriggerSystem;
using UnityEngine;

public class MarineAttackable : Attackable
{
    [SerializeField]
    private GameObject _onHit;

    private MarineManager _manager;

    public override void Start()
    {
        base.Start();
        // The manager is fetched after base.Start. Trigger relies on it being set.
        _manager = GetComponent<MarineManager>();
    }

    public override void Trigger(EventData data, TriggerResponse Callback = null)
    {
        // A missing callback is replaced with a no-op, so the branches below can call it
        // unconditionally.
        if (Callback == null)
            Callback = delegate { };

        // Only normal and dash attack data are handled. Any other type logs an error and never
        // invokes the callback.
        if (data is AttackDataNormal)
        {
            if(_manager.RecieveDamage(data))
            {
                Callback(new AttackCallbackDataNormal(true, this.gameObject));
            }
            else
            {
                Callback(new AttackCallbackDataNormal(false, this.gameObject));
            }
        }
        else if (data is AttackDataBatmanDash)
        {
            if (_manager.RecieveDamage(data))
            {
                Callback(new AttackCallbackDataBatman(true, this.gameObject));
            }
            else
            {
                Callback(new AttackCallbackDataBatman(false, this.gameObject));
            }
        }
        else
        {
            Debug.LogError("Marine wrong Attack Data recieved", gameObject);
        }
    }

}
