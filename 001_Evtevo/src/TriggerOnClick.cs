using UnityEngine;
using Evtevo.TriggerSystem;

public class TriggerOnClick : Action {
	
	/// <summary>
	/// Triggers the action's effect
	/// </summary>
	public override void Trigger() {
		// Acts as if this object were clicked; objects without an OnClick handler raise no error.
		SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
