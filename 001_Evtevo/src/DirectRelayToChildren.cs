/*
 * Relays a trigger to the direct children of the configured targets instead of to the targets
 * themselves. It uses the same once-only and data-forwarding rules as DirectRelay.
 */
using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;

public class DirectRelayToChildren : ActionTrigger
{
    [SerializeField]
    private bool _triggerOnceOnly;
    [SerializeField]
    private bool _forwardData;
    private bool _hasBeenTriggered = false;

    /// <summary>
    /// Runs once and replaces the list: targets with no children add nothing, and grandchildren are
    /// never included.
    /// </summary>
    private void Start()
    {
        var newTriggers = new List<GameObject>();
        // Before Start runs, triggers still go to the original targets.
        foreach (var target in ObjectsToTrigger)
        {
            for (int j = 0; j < target.transform.childCount; j++)
            {
                newTriggers.Add(target.transform.GetChild(j).gameObject);
            }
        }
        ObjectsToTrigger = newTriggers.ToArray();
    }

    public override void Trigger(EventData data)
    {
        // After the first pass, once-only mode blocks all later triggers.
        if (!_triggerOnceOnly || (_triggerOnceOnly && !_hasBeenTriggered))
        {
            _hasBeenTriggered = true;
            if (_forwardData && data != null)
            {
                Run(data);
            }
            else
            {
                Run();
            }
        }
    }
}
