/*
 * Base for yes/no checks that triggers and logic switches evaluate on demand.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public abstract class Condition : MonoBehaviour {
	public abstract bool Evaluate();
}
