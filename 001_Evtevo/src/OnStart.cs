using UnityEngine;
using Evtevo.TriggerSystem;


/// <summary>
/// OnStart Trigger Script
/// this should trigger immediatly when its gameobject is activated
/// </summary>
public class OnStart : Trigger 
{
	private void Start()
	{
		Run();
	}
	
		/// <summary>
		/// Lets other code fire this trigger again after Start.
		/// </summary>
		public void ForceStart()
	{
		Run();
	}
}
