using Evtevo.TriggerSystem;

/// <summary>
/// OnQuit Trigger Script
/// this should trigger when the application quits
/// </summary>
public class OnQuit : Trigger 
{
	/// <summary>
	/// Runs when the application quits.
	/// </summary>
	private void OnApplicationQuit()
	{
        Run();
	}
}
