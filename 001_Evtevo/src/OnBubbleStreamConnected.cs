/*
 * Fires once on the next frame after the serialized open flag is set, then clears the flag.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnBubbleStreamConnected : Trigger {
    [SerializeField]
    bool _open = false;

    public void Update() {
        if (_open) {
            _open = false;

            Run();
        }
    }
}
