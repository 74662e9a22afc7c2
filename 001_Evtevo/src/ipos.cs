/*
 * Singleton holding one serialized time value, 120 seconds by default.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ipos : Singleton<ipos>
{
	#region Variables

	[SerializeField] private float _goBackAfterTime = 2f * 60f;

	#endregion
}
