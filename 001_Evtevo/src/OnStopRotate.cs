/*
 * Fires once when a player rotation stops while _isActivated is true. It also fires when the gate
 * turns false during a rotation. Start checks the wiring the same way as the start-rotation
 * trigger.
 */
using UnityEngine;
using System.Linq;
using Evtevo.TriggerSystem;

public class OnStopRotate : Trigger
{
    [SerializeField]
    IsActivated _isActivated = null;

    bool _triggered = false;

    void Start()
    {
		// Starting true means nothing fires until a rotation has been seen.
		_triggered = true;

        if (Conditions != null && Conditions.Length > 0)
        {
            IsActivated isActivatedCondition = (IsActivated)Conditions.FirstOrDefault(O => O is IsActivated);
            if (isActivatedCondition != null)
            {
                Debug.LogError("On Stop Rotate Script has IsActivated in Conditions, it should be handled seperatly", gameObject);
            }
        }

        if (_isActivated == null)
        {
            Debug.LogError("On Stop Rotate Script is not connecetd to IsActivated Script", gameObject);
        }
    }

    // Update is called once per frame
    public void Update()
    {

        if (_isActivated.Evaluate())
        {
			if (_triggered && Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObject))
            {
                _triggered = false;
            }

			if (!_triggered && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObject))
            {
                _triggered = true;
                Run();
            }

        }
        else if (!_triggered)
        {
            _triggered = true;
            Run();
        }

    }
}
