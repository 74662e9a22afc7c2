/*
 * Passes shot events to MarineManager.RecieveDamage, ignoring other event types and the returned
 * flag; _manager is resolved in Start.
 */
using UnityEngine;

public class MarineShootable : Shootable
{
    private MarineManager _manager;

    private void Start()
    {
        _manager = GetComponent<MarineManager>();
        if (_manager == null)
        {
            Debug.LogError("Marine Manager not found:", this.gameObject);
        }
    }

    public override void Trigger(EventData eventData)
    {
        if (eventData is ShotPerformedData)
        {
            _manager.RecieveDamage(eventData);
        }
    }
}
