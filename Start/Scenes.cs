using UnityEngine;

/// <summary>
/// The scenes the game loads by name, built in code as the engine's scene files would hold them.
/// </summary>
public static class Scenes
{
	public const string First = "Level_Menus";

	public static void Register()
	{
		Application.RegisterScene(First, Menus);
	}

	static void Menus()
	{
		SceneKit.Make("Localization", null, typeof(Localization));
	}
}
