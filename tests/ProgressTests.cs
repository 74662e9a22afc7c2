using System;
using System.Collections.Generic;
using System.Linq;
using GameMaster;
using Managers;
using Ngui;
using UnityEngine;
using Xunit;
using static SceneKit;
using Object = UnityEngine.Object;

/// <summary>
/// The player's progress in the start's level: beatpoints, health, checkpoints and the save, the
/// level end with its stats and records; then the rules of the save.
/// </summary>
public class ProgressTests : GameTest
{
	/// <summary>Screen points right of and below Beatbuddy (the camera looks down at him).</summary>
	static readonly Vector2 Right = new Vector2(1000f, 360f), Down = new Vector2(640f, 100f);

	static float Health => PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, null);

	static int Pickups => Object.FindObjectsOfType<HealthCollectable>().Length;

	static float[] Segments => Object.FindObjectOfType<Healthbar>().GetComponentsInChildren<UISlider>().Select(s => s.sliderValue).ToArray();

	/// <summary>A finger held at the screen point (Beatbuddy swims that way) until done.</summary>
	static void Hold(Vector2 at, Func<bool> done)
	{
		Input.SetTouches(new Touch(0, at, TouchPhase.Began));
		RunUntil(done);
		Input.SetTouches(new Touch(0, at, TouchPhase.Ended));
		EngineHost.Step();
	}

	static void RunUntil(Func<bool> done, float seconds = 10f)
	{
		for (float end = Time.realtimeSinceStartup + seconds; !done();)
		{
			Assert.True(Time.realtimeSinceStartup < end, "timed out");
			EngineHost.Step();
		}
	}

	/// <summary>Job 15: the beatpoint counts on the HUD; the spikes' hit shows on the healthbar; the drop's pickups fly to Beatbuddy and heal him.</summary>
	[Fact]
	public void BeatpointAndHealthShowOnTheHud()
	{
		Level.Open(0);
		Hold(Right, () => BeatpointManager.Instance.CollectedBeatpoints > 0);
		EngineHost.RunSeconds(0.5f);
		BeatpointGUI counter = Object.FindObjectOfType<BeatpointGUI>();
		Assert.Equal("1", counter.GetComponentInChildren<UILabel>().text);
		Assert.True(counter.GetComponent<UIPanel>().alpha > 0f);
		Assert.Null(GameObject.Find("Beatpoint"));
		Assert.Equal(new[] { 1f, 1f, 0.5f, 0f, 0f }, Segments);

		Hold(Down, () => Health < 25f);
		EngineHost.RunSeconds(1f);
		Assert.Equal(15f, Health);
		Assert.Equal(new[] { 1f, 0.5f, 0f, 0f, 0f }, Segments);

		Hold(Down, () => Pickups > 0);
		int dropped = Pickups;
		RunUntil(() => Pickups == 0);
		EngineHost.Step();
		Assert.Equal(15f + dropped, Health);
		Assert.Equal(Health / 10f, Segments.Sum(), 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 22: at the level end the complete screen counts up the level's time and beatpoints; the best times,
	/// beatpoints, the level's last chapter and its achievement are kept; a key goes to the menu.
	/// </summary>
	[Fact]
	public void TheLevelEndShowsTheStatsKeepsTheRecordsAndGoesToTheMenu()
	{
		Make("Localization", null, typeof(Localization)); // the boot's, kept from the menu
		Level.Open(0);
		Hold(Right, () => CheckpointManager.Instance.CurrentCheckpointIndex == 1);
		// The checkpoint unlocked the level's last chapter already: taken back, so that the level end's own unlock shows.
		GlobalProgressManager.Instance.SetSetting(GlobalProgressManager.Settings.Level1Chapter1, false);
		Hold(Right, () => CompleteScreenGUI.Instance.gameObject.activeSelf);
		RunUntil(() => CompleteScreenGUI.Instance.CurrentStep == CompleteScreenGUI.CompleteGuiStep.Finished);
		int[] times = { LevelTimeManager.Instance.GetChapterTime(0), LevelTimeManager.Instance.GetChapterTime(1) };
		Assert.All(times, t => Assert.True(t > 0));
		Assert.Equal(string.Format("0 {0} {1:00} {2}", Localization.Localize("MIN"), times.Sum(), Localization.Localize("SEC")),
			((UILabel)CompleteScreenGUI.Instance.Get("_timeNumberLabelTouch")).text);
		Assert.Equal("1 / 1", ((UILabel)CompleteScreenGUI.Instance.Get("_beatpointsNumberLabelTouch")).text);

		EngineHost.RunSeconds(1.5f);
		Input.SetKey(KeyCode.Return, true);
		EngineHost.Run(2);
		Assert.Equal(Scenes.First, Application.loadedLevelName);

		THPlayerPrefs.ReloadFromFile();
		PlayerPrefs.Reload();
		Assert.Equal(times, new[] { PlayerLevelRecords.GetBestTime(1, 0), PlayerLevelRecords.GetBestTime(1, 1) });
		Assert.Equal(1, PlayerLevelRecords.GetBeatpoints(1));
		Assert.True(GlobalProgressManager.Instance.GetLevelChapterUnlocked(1, 1));
		Assert.Equal(1, PlayerPrefs.GetInt("achievement" + Achievement.Level_1));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 17 inside the level: the save written at the second checkpoint, loaded (twice, as from the pause menu),
	/// brings back the player and his health, the beatpoint count, and the collected beatpoint stays gone: its
	/// level part loads during the restore, and its DestroyableSave gets its data when the restore finishes.
	/// </summary>
	[Fact]
	public void LoadingTheSaveInTheLevelRestoresItsCheckpoint()
	{
		Level.Open(0);
		Hold(Right, () => CheckpointManager.Instance.CurrentCheckpointIndex == 1);
		Hold(Down, () => Health < 25f);

		for (int load = 0; load < 2; load++)
		{
			// A button's click runs inside a frame: the load is asked from one.
			PlayerInteractions.Instance.DelayExec(0f, SaveManager.LoadFromDisk);
			RunUntil(() => LoadingManager.Instance != null);
			RunUntil(() => LoadingManager.Instance == null);

			Assert.Equal(new Vector3(Level.CheckpointX, 0f, 0f), PlayerInteractions.Instance.Player.transform.position);
			Assert.Equal(PlayerInteractions.Instance.StartHealthPoints, Health);
			Assert.Equal(1, BeatpointManager.Instance.CollectedBeatpoints);
			Assert.Equal("1", Object.FindObjectOfType<BeatpointGUI>().GetComponentInChildren<UILabel>().text);
			Assert.NotNull(GameObject.Find("Spikes"));
			Assert.Null(GameObject.Find("Beatpoint"));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// The save's rules: no save file, no load; parts load by LoadPriority, not by registration; a part that
	/// registers during a restore (a level part's copy) gets its data when the restore finishes; a second part
	/// with a used SaveLoadID is refused.
	/// </summary>
	[Fact]
	public void TheSaveLoadsPartsByPriorityLateOnesLastAndRefusesAUsedId()
	{
		List<string> log = new List<string>();
		Debug.Logged += (text, type) => log.Add(type + ": " + text);
		Application.RegisterScene("Save", () => { });
		Application.StartWith("Save");
		SaveManager.LoadFromDisk();
		EngineHost.Run(3);
		Assert.Equal("Save", Application.loadedLevelName);
		Assert.Contains(log, l => l.StartsWith("Warning: SaveManager: no savegame"));

		GameObject stagesPrefab = GameObject.Prefab("Stages");
		GameObject bridge = null;
		LevelProgressManager progress = null;
		BeatpointManager beatpoints = null;
		GameObject stages = null;
		EngineHost.Build(() =>
		{
			GameObject managers = Make("Managers", null, typeof(LevelProgressManager), typeof(BeatpointManager));
			progress = managers.GetComponent<LevelProgressManager>().Set("_leveldataToLoad", LevelProgressManager.LevelEnum.Level1);
			progress.SaveLoadID = 1;
			progress.LoadPriority = 1;
			beatpoints = managers.GetComponent<BeatpointManager>();
			beatpoints.SaveLoadID = 2;
			GameObject raise = CombatTests.Shows(out bridge, "Bridge");
			StageSaver saver = stagesPrefab.AddComponent<StageSaver>();
			saver.SaveLoadID = 3;
			saver.Stages.Add(new StageSaver.StageHolder { StageName = "Raised", ObjectToTrigger = raise });
			stages = Object.Instantiate(stagesPrefab);
			Make("Duplicate", null, typeof(StageSaver)).GetComponent<StageSaver>().SaveLoadID = 2;
		});
		EngineHost.Step();
		Assert.Contains(log, l => l.StartsWith("Error: SaveManager: SaveLoadID 2"));

		progress.ActiveLevelData.SetCustomData("BridgeRaised", true);
		beatpoints.CollectedBeatpoints = 3;
		stages.GetComponent<StageSaver>().SetIndex(0);
		SaveManager.CreateCheckpoint(false, 0);
		progress.ActiveLevelData.SetCustomData("BridgeRaised", false);
		beatpoints.CollectedBeatpoints = 0;
		Object.Destroy(stages);
		EngineHost.Step();

		List<string> order = new List<string>();
		progress.ActiveLevelData.CustomDataChanged += key => order.Add(key);
		beatpoints.BeatpointChanged += (count, reset) => order.Add("Beatpoints " + count);
		SaveManager.RestoreCheckpointData(true);
		GameObject copy = Object.Instantiate(stagesPrefab);
		EngineHost.Step();
		Assert.Equal(new[] { "Beatpoints 3", "BridgeRaised" }, order);
		Assert.True(progress.ActiveLevelData.GetCustomData("BridgeRaised"));
		Assert.False(bridge.activeSelf);
		SaveManager.OnLoadFinished();
		Assert.True(bridge.activeSelf);
		Assert.Equal("Raised", copy.GetComponent<StageSaver>().CurrentStage);
		Assert.Empty(EngineHost.Exceptions);
	}
}
