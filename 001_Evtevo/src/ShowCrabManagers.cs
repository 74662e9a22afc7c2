using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger action that stops the linked hide script.
/// </summary>
public class ShowCrabManagers : Evtevo.TriggerSystem.Action
{
	#region Variables
	[SerializeField] private HideCrabManagers _hideCrabScript;
	private List<Crab> _crabs;
	#endregion

	#region Methods

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// Trigger this instance.
	/// </summary>
	public override void Trigger()
	{
		// Throws when no hide script is assigned.
		_hideCrabScript.Stop();
	}
	#endregion
}
