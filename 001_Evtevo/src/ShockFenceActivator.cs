/*
 * Reacts to shock fence events by switching the fence visuals and triggering the on or off targets
 * after a delay. Trigger with data records the new state and restarts the delay coroutine only
 * when the state changes. Repeated events for the same state are therefore ignored, and a pending
 * switch is replaced by the latest one. After the on or off delay, the coroutine chooses the
 * static or dynamic targets from the event type and toggles the matching indicator object.
 */
using System.Collections;
using Evtevo.TriggerSystem;
using UnityEngine;

public class ShockFenceActivator : Action 
{
    [SerializeField] 
    private GameObject _idleShock;

    [SerializeField, InspectorComment("Needs to be triggered by ShockFenceEventTrigger", 0.8f, 0.8f, 0.8f, false)]
    private GameObject _staticOn;
    [SerializeField]
    private GameObject _staticOff;

    [SerializeField, InspectorComment("Needs to be turned On/Off when Dynamic", 0.8f, 0.8f, 0.8f, false)]
    private GameObject _shock_OnNote;
    [SerializeField] 
    private GameObject _dynamicOn;
    [SerializeField]
    private GameObject _dynamicOff;

    [SerializeField] 
    private float _delayOn;
    [SerializeField]
    private float _delayOff;
    
    private ShockFenceState _currentState;

    private void Start()
    {
        // The fence starts as on, so a first On event does nothing and a first Off event switches
        // it off.
        _currentState = ShockFenceState.On;
    }

    public override void Trigger()
    {
        // The plain overload has no state to act on, so it only reports an error.
        Debug.LogError("Script needs ShockFence EventData", gameObject);
    }

    public override void Trigger(EventData data)
    {
        // This is a direct cast, so the null check below catches a null data argument.
        var eventData = (ShockFenceEventData)data;
        if (eventData == null)
        {
            Debug.LogError("ShockFenceEventData null", gameObject);
            return;
        }

        // Trigger when StateChanged
        if (eventData.State != _currentState)
        {
            _currentState = eventData.State;
            // StopCoroutine by name only stops coroutines that were started by name, which is why
            // StartCoroutine uses the string form. Example: an On followed by an Off within the on
            // delay leaves only the off switch.
            StopCoroutine("TriggerDelay");
            StartCoroutine("TriggerDelay", eventData);
        }
    }

    private IEnumerator TriggerDelay(ShockFenceEventData eventData)
    {
        if (eventData.State == ShockFenceState.On)
        {
            yield return new WaitForSeconds(_delayOn);
        }
        else
        {
            yield return new WaitForSeconds(_delayOff);
        }

        if (eventData.State == ShockFenceState.On)
        {
            if (eventData.Type == ShockFenceType.Static)
            {
                if (_idleShock != null)
                {
                    _idleShock.SetActive(true);
                }

                TriggerUtility.Trigger(_staticOn, this);
            }
            else
            {
                if (_shock_OnNote != null)
                {
                    _shock_OnNote.SetActive(true);
                }

                TriggerUtility.Trigger(_dynamicOn, this);
            }
        }
        // ON -> OFF
        else
        {
            if (eventData.Type == ShockFenceType.Static)
            {
                if (_idleShock != null)
                {
                    _idleShock.SetActive(false);
                }

                TriggerUtility.Trigger(_staticOff, this);
            }
            else
            {
                if (_shock_OnNote != null)
                {
                    _shock_OnNote.SetActive(false);
                }

                TriggerUtility.Trigger(_dynamicOff, this);
            }
        }
    }
}
