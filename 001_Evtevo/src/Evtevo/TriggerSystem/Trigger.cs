/*
 * Base for event sources. A subclass calls Run, which stops at the first condition that evaluates
 * false. Otherwise it waits the optional delay, then triggers the listed objects and then the
 * extra actions with the same data and callback.
 */
using UnityEngine;

namespace Evtevo.TriggerSystem {
	public class Trigger : MonoBehaviour {
		[SerializeField]
		public GameObject[] ObjectsToTrigger = new GameObject[1];
		[SerializeField]
		public Action[] AdditionalActions;
		[SerializeField]
		private Condition[] _conditions;
		[SerializeField]
		private float _delay;

		protected bool _allowInactiveObjects;

		public Condition[] Conditions {
			get { return _conditions; }
			set { _conditions = value; }
		}

		/// <summary>
		/// Reset runs when the component is added or reset in the editor, so by default the trigger
		/// fires the actions on its own object.
		/// </summary>
		private void Reset() {
			ObjectsToTrigger[0] = gameObject;
		}

		private void Awake() {
		}

		protected void Run(EventData data = null, TriggerResponse callback = null) {
			foreach (Condition condition in Conditions) {
				if (!condition.Evaluate())
					return;
			}

			if (_delay > 0f) {
				this.DelayExec(_delay, () => DoTrigger(data, callback));
			} else {
				DoTrigger(data, callback);
			}
		}

		private void DoTrigger(EventData data, TriggerResponse callback) {
			TriggerUtility.Trigger(ObjectsToTrigger, this, data, callback, _allowInactiveObjects);
			TriggerUtility.Trigger(AdditionalActions, this, data, callback, _allowInactiveObjects);
		}
	}
}
