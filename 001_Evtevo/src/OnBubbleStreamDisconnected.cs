/*
 * Fires once on the next frame after the serialized close flag is set, then clears the flag.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnBubbleStreamDisconnected : Trigger {
    [SerializeField]
    bool _close = false;

    public void Update() {
        if (_close) {
            _close = false;

            Run();
        }
    }
}
