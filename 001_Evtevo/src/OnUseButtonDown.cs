using UnityEngine;

public class OnUseButtonDown : global::Evtevo.TriggerSystem.Trigger {

    // Update is called once per frame
	void Update () {
	
        // Fires on the frame the use button goes down while use is possible.
        if (Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsUseButtonDownAndUsable))
        {
            Run();
        }
	}
}
