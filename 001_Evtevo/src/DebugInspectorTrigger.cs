/*
 * Ticking the _trigger box in the inspector fires the trigger system on this game object once, on
 * the next Update, and the box is then unticked.
 */
using UnityEngine;

public class DebugInspectorTrigger : MonoBehaviour
{
    [SerializeField] private bool _trigger;
    
    private void Update()
    {
        if (_trigger)
        {
            _trigger = false;
            TriggerUtility.Trigger(gameObject, this);
        }
    }
}
