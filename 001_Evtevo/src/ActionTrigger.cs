/*
 * Base for actions that pass their own trigger on to further targets. Run sends the same event
 * data and callback to the listed objects first, then to the extra actions.
 */
using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;

public abstract class ActionTrigger : Action {
	[SerializeField]
	public GameObject[] ObjectsToTrigger;
	[SerializeField]
	public Action[] AdditionalActions;

	public List<StackHolder> TriggerStack;

	private void Start() {

	}

	protected void Run(EventData data = null, TriggerResponse callback = null) {
		TriggerUtility.Trigger(ObjectsToTrigger, this, data, callback);
		TriggerUtility.Trigger(AdditionalActions, this, data, callback);
	}
}
