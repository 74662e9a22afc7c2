using System;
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
					seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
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
		if (seconds < 0f)
		{
			seconds = script.Length + 2f;
		}
		EngineHost.BeforeFrame += () => script.Apply(Time.realtimeSinceStartup);
		Scenes.Register();
		Application.StartWith(Scenes.First);
		while (Time.realtimeSinceStartup < seconds && !Application.Quitting)
		{
			EngineHost.Step();
		}
		return 0;
	}
}
