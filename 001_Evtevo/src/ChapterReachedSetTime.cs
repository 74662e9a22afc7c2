using Managers;
using Evtevo.TriggerSystem;
using UnityEngine;

/// <summary>
/// Does nothing; kept so existing trigger setups still resolve.
/// </summary>
public class ChapterReachedSetTime : Action
{
	#region Inspector

	[InspectorComment("You don't have to use this script anymore!", 1f, 0.5f, 0.5f, true)]
    /// <summary>
    /// Number of the chapter without "_", e.g. 1-1 = 11, 2-4 = 24, 3-2 = 32
    /// </summary>
    [SerializeField]
    private int _chapter;
	#endregion

	public override void Trigger()
	{

	}
}
