using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The program's start: plays the host's part for the game's scripts. It registers the scenes the
/// game loads, opens the first one, and runs frames on the engine stand-in, feeding the input script
/// given on the command line: dotnet run --project Start -- [input script] [--seconds N] [--save DIR].
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scriptPath = null;
		float seconds = -1f;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-save");
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--seconds":
					seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
					break;
				case "--save":
					Application.persistentDataPath = args[++i];
					break;
				default:
					scriptPath = args[i];
					break;
			}
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		InputScript script = scriptPath != null ? InputScript.Load(scriptPath) : new InputScript(new string[0]);
		Play(script, seconds < 0f ? script.Length + 2f : seconds);
		GameObject player = PlayerInteractions.Instance != null ? PlayerInteractions.Instance.Player : null;
		Console.WriteLine("Scene " + Application.loadedLevelName + (player != null ? ", player at " + player.transform.position : ""));
		return 0;
	}

	/// <summary>Opens the first scene and runs frames for the seconds (unscaled), feeding the script's input.</summary>
	public static void Play(InputScript script, float seconds)
	{
		Action feed = () => script.Apply(Time.realtimeSinceStartup);
		EngineHost.BeforeFrame += feed;
		try
		{
			Scenes.Register();
			Application.StartWith(Scenes.First);
			while (Time.realtimeSinceStartup < seconds)
			{
				EngineHost.Step();
			}
		}
		finally
		{
			EngineHost.BeforeFrame -= feed;
		}
	}
}
