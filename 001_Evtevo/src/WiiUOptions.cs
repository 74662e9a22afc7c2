using UnityEngine;

/// <summary>
/// Holds a global second-screen flag, false until code sets it.
/// </summary>
public static class WiiUOptions 
{
	public static bool SecondScreen =false;
}
