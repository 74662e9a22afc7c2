using System;
using UnityEngine;
using Ngui;
using static SceneKit;

/// <summary>
/// The scenes the game loads by name, built in code as the engine's scene files would hold them,
/// and the project settings they rest on (layer names, script execution order). Art and sound are blank
/// placeholders. Build order: the menu first (index 0), then the intro, the loading screen, the level and its part.
/// </summary>
public static class Scenes
{
	public const string First = "Level_Menus";
	public const string Intro = "Intro_Video";
	public const string Loading = "Loading";

	/// <summary>The project's layers, by the names the code asks for.</summary>
	static readonly string[] Layers = { "Player", "PlayerTrigger", "PlayerTeleport", "PlayerFrozen", "Wall", "Enemies", "Collectable",
		"AudioTrigger", "FallingStones", "Foreground", "GUI", "Touch", "Beatbuddy_Sprite" };

	public static void Register()
	{
		for (int i = 0; i < Layers.Length; i++)
		{
			LayerMask.SetLayerName(8 + i, Layers[i]);
		}
		NavMesh.SetNavMeshLayerName(0, "Default");
		// The polling station runs after the scripts that read its inputs: its FixedUpdate clears the
		// "down in this fixed step" inputs that they read in theirs.
		EngineHost.SetExecutionOrder(typeof(PlayerPollingStation), 100);
		Application.RegisterScene(First, Menus);
		Application.RegisterScene(Intro, IntroVideoScene);
		Application.RegisterScene(Loading, LoadingScreen);
		Application.RegisterScene(Level.Name, Level.Build);
		Application.RegisterScene(Level.PartName, Level.BuildPart);
	}

	/// <summary>The boot and menu scene: the managers kept for the whole run, and the main menu.</summary>
	static void Menus()
	{
		Make("Localization", null, typeof(Localization));
		Make("InputSetup", null, typeof(InputSetup));
		LoadingScreen();
		Transform root = Make("UI Root (Menu)", null, typeof(UIRoot)).transform;
		Make("Camera", root, typeof(Camera), typeof(UICamera)).tag = "MainCamera";
		MainMenueController menu = Make("MainMenu", root, typeof(UIPanel), typeof(MainMenueController)).GetComponent<MainMenueController>();
		GameObject story = Make("StartStory", root, typeof(UIPanel), typeof(MenuStartStory));
		story.GetComponent<MenuStartStory>().Set("_panelThis", story.GetComponent<UIPanel>());
		UIButton cont = Button(menu.transform, "Continue", "CONTINUE", typeof(ContinueOnClick));
		UIButton newGame = Button(menu.transform, "NewGame", "NEW GAME", typeof(UIButtonPlayAnimation), typeof(UIForwardEvents));
		UIForwardEvents forward = newGame.GetComponent<UIForwardEvents>();
		forward.target = story;
		forward.onClick = true;
		UIButton levels = Button(menu.transform, "LevelSelection", "LEVEL SELECTION");
		UIButton options = Button(menu.transform, "Options", "OPTIONS");
		UIButton quit = Button(menu.transform, "Quit", "QUIT");
		Chain(cont, newGame, levels, options, quit);
		menu.Set("_continueButton", cont).Set("_continueButtonLabel", cont.GetComponentInChildren<UILabel>())
			.Set("_newGameButton", newGame).Set("_levelSelectionButton", levels).Set("_optionsButton", options).Set("_quitButton", quit);
	}

	/// <summary>The intro video scene: no movie here, IntroVideo goes on to the first chapter.</summary>
	static void IntroVideoScene()
	{
		Make("Intro", Make("UI Root (Intro)", null, typeof(UIRoot)).transform, typeof(IntroVideo));
	}

	/// <summary>
	/// The loading screen: a LoadingManager (kept until the level is shown) with its panel. The menu holds
	/// one too, so that a load started from the menu finds it at once; a second copy removes itself.
	/// </summary>
	static void LoadingScreen()
	{
		GameObject root = Make("UI Root (Loading)", null, typeof(UIRoot));
		GameObject panel = Make("LoadingPanel", root.transform, typeof(UIPanel));
		root.AddComponent<LoadingManager>().Set("_panel", panel);
		Make("Listener", root.transform, typeof(AudioListener));
	}

	/// <summary>A menu button: collider, NGUI button and key navigation, a localized label, and its click handlers.</summary>
	static UIButton Button(Transform parent, string name, string key, params Type[] handlers)
	{
		GameObject go = Make(name, parent, typeof(BoxCollider), typeof(UISprite), typeof(UIButton), typeof(UIButtonKeys));
		Make("Label", go.transform, typeof(UILabel), typeof(UILocalize)).GetComponent<UILocalize>().key = key;
		foreach (Type handler in handlers)
		{
			go.AddComponent(handler);
		}
		return go.GetComponent<UIButton>();
	}

	/// <summary>Links the buttons top to bottom for up/down navigation.</summary>
	static void Chain(params UIButton[] buttons)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			UIButtonKeys keys = buttons[i].GetComponent<UIButtonKeys>();
			keys.selectOnUp = i > 0 ? buttons[i - 1].GetComponent<UIButtonKeys>() : null;
			keys.selectOnDown = i + 1 < buttons.Length ? buttons[i + 1].GetComponent<UIButtonKeys>() : null;
		}
	}
}
