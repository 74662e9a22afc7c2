/*
 * Delivers triggers to actions. The object overloads gather every Action component on each usable
 * object. All paths end in one helper that skips missing or disabled actions and calls each
 * action's three Trigger overloads in turn.
 */
using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;

public static class TriggerUtility {
	public static System.Collections.Generic.List<StackHolder> TriggerStack;
	/// <summary>
	/// Ignores a null object, and also an inactive one unless allowed; an object counts as inactive
	/// if it or any parent is inactive.
	/// </summary>
	public static void Trigger(this GameObject obj, MonoBehaviour source, EventData data = null, TriggerResponse callback = null, bool allowInactiveObjects = false) {
		if (obj == null || ((!obj.activeSelf || !obj.activeInHierarchy) && !allowInactiveObjects)) {
			return;
		}

		var actions = obj.GetComponents<Action>();
		foreach (Action action in actions) {
			TriggerAction(data, callback, action, source);
		}
	}

	private static bool TriggerAction(EventData data, TriggerResponse callback, Action action, MonoBehaviour source)
	{
		if (action == null || !action.enabled) {
			return false;
		}
		// Each action receives all three calls, so a subclass that overrides only one of them
		// reacts once per trigger.
		action.Trigger();
		action.Trigger(data);
		action.Trigger(data, callback);
		return true;
	}

	/// <summary>
	/// Null entries are skipped; the same activity rule as the single-object overload applies to
	/// each entry.
	/// </summary>
	public static void Trigger(GameObject[] objs, MonoBehaviour source, EventData data = null, TriggerResponse callback = null, bool allowInactiveObjects = false) {
		for (int i = 0; i < objs.Length; i++) {
			var obj = objs[i];
			if (obj == null)
				continue;
			if (!allowInactiveObjects && (!obj.activeSelf || !obj.activeInHierarchy))
				continue;
			var actions = obj.GetComponents<Action>();
			foreach (var action in actions) {
				TriggerAction(data, callback, action, source);
			}
		}
	}

	/// <summary>
	/// Listed actions are called even when their game object is inactive. Only a null array, a null
	/// entry or a disabled component is skipped.
	/// </summary>
	public static void Trigger(Action[] actions, MonoBehaviour source, EventData data = null, TriggerResponse callback = null, bool allowInactiveObjects = false)
	{
		if (actions != null)
		{
			for (int i = 0; i < actions.Length; i++)
			{
				var action = actions[i];
				TriggerAction(data, callback, action, source);
			}
		}
	}

	//Fires a specific event on all the supplied game objects and ignores the rest
	public static bool Trigger<T>(GameObject[] objs, MonoBehaviour source, EventData data = null, TriggerResponse callback = null, bool allowInactiveObjects = false) where T : Action {
		// Becomes true once at least one enabled action of type T has been called.
		bool triggered = false;
		for (int i = 0; i < objs.Length; i++) {
			var obj = objs[i];
			if (obj == null)
				continue;
			if (!allowInactiveObjects && (!obj.activeSelf || !obj.activeInHierarchy))
				continue;
			var actions = obj.GetComponents<T>();
			foreach (T action in actions) {
				if (TriggerAction(data, callback, action, source)) {
					triggered = true;
				}
			}
		}
		return triggered;
	}

	/// <summary>
	/// Turns an active object about Y to face a direction in the XZ plane; a zero vector sets it to
	/// no yaw.
	/// </summary>
	public static void SetObjectOrientation(this GameObject gameObject, Vector3 direction)
	{
		if(gameObject == null || !gameObject.activeSelf || !gameObject.activeInHierarchy)
			return;

		var angle = 0.0f;

		if (direction != Vector3.zero)
		{
			// Example: direction (0,0,1) gives 90 degrees, applied as -90 about Y, since the angle
			// counts from X towards Z.
			angle = Mathf.Atan2(direction.z, direction.x) * 180 / Mathf.PI;
		}

		Quaternion newRotation = Quaternion.Euler(new Vector3(0f, -angle, 0f));

		gameObject.transform.rotation = newRotation;
	}
}
