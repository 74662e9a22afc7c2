using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts from an empty world on a fresh clock, with its own save folder, as a new run of
/// the game would.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Reset();
		Directory.CreateDirectory(SaveFolder);
		Application.persistentDataPath = SaveFolder;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(SaveFolder, true);
	}
}
