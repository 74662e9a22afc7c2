using System.Linq;
using Managers;
using UnityEngine;
using Xunit;

/// <summary>The program's start: from the boot scene through the menu to the level, as Program.Main runs it.</summary>
public class StartTests : GameTest
{
	/// <summary>On the main menu (Continue selected): Down selects New Game, Return clicks it.</summary>
	static readonly string[] NewGame = { "1.0 key DownArrow down", "1.1 key DownArrow up", "1.5 key Return down", "1.6 key Return up" };

	/// <summary>In the level, a finger held right of Beatbuddy steers him past the beatpoint and the second checkpoint, which saves.</summary>
	static readonly string[] Steer = { "5.0 touch 1000,360 down", "6.5 touch 1000,360 up" };

	[Fact]
	public void NewGameFromTheMenuReachesTheFirstLevel()
	{
		Program.Play(new InputScript(NewGame), 6f);

		Assert.Equal(Level.Name, Application.loadedLevelName);
		Assert.NotNull(GameObject.Find(Level.PartName));
		Assert.False(ChapterManager.Instance.Initializing);
		Assert.Equal(Vector3.zero, PlayerInteractions.Instance.Player.transform.position);
		Assert.True(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CanMove, null));
		// The level builds no Localization: the menu's one was kept across the three scene changes.
		Assert.Equal("Start Story", Localization.Localize("START STORY"));
		// The loading screen, kept from the menu, closed itself once the level was shown.
		Assert.True(LoadingManager.Instance == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ContinueFromTheMenuRestoresTheSavedCheckpoint()
	{
		Program.Play(new InputScript(NewGame.Concat(Steer)), 8f);
		Assert.Equal(1, CheckpointManager.Instance.CurrentCheckpointIndex);
		Assert.True(SaveManager.HasSaveGame);

		// A second run with the same save folder: nothing of the first is left in memory.
		EngineHost.Reset();
		SaveManager.Clear();
		Program.Play(new InputScript(new[] { "1.0 key Return down", "1.1 key Return up" }), 4f);

		Assert.Equal(Level.Name, Application.loadedLevelName);
		Assert.Equal(1, CheckpointManager.Instance.CurrentCheckpointIndex);
		Assert.Equal(new Vector3(Level.CheckpointX, 0f, 0f), PlayerInteractions.Instance.Player.transform.position);
		Assert.Equal(1, BeatpointManager.Instance.CollectedBeatpoints);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDemosTapPunchesTheRockAheadOnTheNoteAndBreaksIt()
	{
		Program.Play(new InputScript(NewGame.Concat(Steer).Concat(new[] { "8.0 touch 1000,360 down", "8.1 touch 1000,360 up" })), 8.5f);

		Assert.NotNull(GameObject.Find(Level.PartName));
		// A good hit destroys the rock; a bad one would only have cracked it.
		Assert.Null(GameObject.Find("PunchRock"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
