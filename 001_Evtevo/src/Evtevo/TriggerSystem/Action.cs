using UnityEngine;

namespace Evtevo.TriggerSystem {
	/// <summary>
	/// Base for anything a trigger can fire. TriggerUtility calls all three overloads in turn, so
	/// an action should override only one of them or it runs more than once.
	/// </summary>
	public class Action : MonoBehaviour {
		///<summary>
		/// Called by Trigger. Override this for your Action.
		///</summary>
		public virtual void Trigger() {}

		///<summary>
		/// Called by Trigger. Override this for your Action.
		///</summary>
		public virtual void Trigger(EventData data) { }

		///<summary>
		/// Called by Trigger. Override this for your Action.
		///</summary>
		public virtual void Trigger(EventData data, TriggerResponse Callback) { }
	}
}
