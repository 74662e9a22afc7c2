/*
 * Part builds a streamed level part with load and unload trigger zones and registers a scene that
 * builds its root and two saved crates. The tests move a player made by BubbleTests.Player between
 * the zones and run frames. They check that the root appears and disappears, that a destroyed
 * crate stays gone after a reload, that LoadOnlyThoseParts and a swap trigger leave exactly the
 * named parts loaded, and that a LevelPart enables its children only while the player is inside.
 */
using UnityEngine;
using Xunit;

public class LevelStreamingTests : GameTest
{
	/// <summary>A streamed part, its load zone at x and its unload zone at -x; its scene builds a root tagged LevelPart
	/// of the same name holding two crates that keep their state (save ids 1801, 1802).</summary>
	static DynLevelPart Part(string name, float x)
	{
		Application.RegisterScene(name, () =>
		{
			// Fresh crates are made each time this scene is built.
			GameObject root = SceneKit.Make(name);
			root.tag = "LevelPart";
			SceneKit.Make("Crate1", root.transform, typeof(DestroyableSave)).GetComponent<DestroyableSave>().SaveLoadID = 1801;
			SceneKit.Make("Crate2", root.transform, typeof(DestroyableSave)).GetComponent<DestroyableSave>().SaveLoadID = 1802;
		});
		DynLevelPart part = SceneKit.Make("DynLevelPart " + name, null, typeof(DynLevelPart)).GetComponent<DynLevelPart>()
			.Set("_levelPartRootObjectName", name).Set("_containedSaveObjectIds", new[] { 1801, 1802 });
		foreach (bool isLoad in new[] { true, false })
		{
			GameObject zone = SceneKit.Make(isLoad ? "Load" : "Unload", part.transform, typeof(BoxCollider), typeof(DynLevelPartTriggerForwarder));
			// For x = 10 the load zone sits at (10, 0, 0) and the unload zone at (-10, 0, 0), so a
			// player at the origin touches neither.
			zone.transform.position = new Vector3(isLoad ? x : -x, 0f, 0f);
			zone.GetComponent<BoxCollider>().isTrigger = true;
			zone.GetComponent<DynLevelPartTriggerForwarder>().Set("_isLoad", isLoad);
		}
		return part;
	}

	[Fact]
	public void APartLoadsWhenThePlayerEntersItsLoadZoneAndGoesInItsUnloadZone()
	{
		DynLevelPart part = null;
		GameObject player = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("DynLevelPartManager", null, typeof(DynLevelPartManager));
			player = BubbleTests.Player(Vector3.zero);
			part = Part("Cave", 10f);
		});
		// Five frames at the origin: the part must not have loaded.
		EngineHost.Run(5);
		Assert.Null(GameObject.Find("Cave"));
		player.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(5);
		GameObject root = GameObject.Find("Cave");
		Assert.NotNull(root);
		Assert.Same(root, part.LevelPartRootObject);
		player.transform.position = new Vector3(-10f, 0f, 0f);
		EngineHost.Run(5);
		// Unity's overloaded == is true for a destroyed object, while Assert.Null checks the plain
		// reference, which is still set.
		Assert.True(root == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void APartLoadedAgainKeepsWhatHappenedToItsObjects()
	{
		GameObject player = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("Managers", null, typeof(DynLevelPartManager), typeof(CheckpointManager));
			player = BubbleTests.Player(Vector3.zero);
			Part("Cave", 10f);
		});
		player.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(5);
		// Destroy takes effect at the end of the frame, so one Step runs before the player leaves.
		Object.Destroy(GameObject.Find("Crate1"));
		EngineHost.Step();
		player.transform.position = new Vector3(-10f, 0f, 0f);
		EngineHost.Run(5);
		player.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.RunSeconds(0.5f);
		Assert.Null(GameObject.Find("Crate1"));
		// Only the crate that was destroyed stays gone; its sibling is rebuilt.
		Assert.NotNull(GameObject.Find("Crate2"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OnlyTheNamedPartsStayLoadedAndLoadingLastsUntilAllAreIn()
	{
		DynLevelPart[] parts = new DynLevelPart[3];
		GameObject swap = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("DynLevelPartManager", null, typeof(DynLevelPartManager));
			for (int i = 0; i < 3; i++)
			{
				// The zones sit at 100, 110 and 120 and their mirror points, far from everything
				// else, so only direct calls and the swap change what is loaded.
				parts[i] = Part("Part" + i, 100f + 10f * i);
			}
			swap = SceneKit.Make("Swap", null, typeof(LoadUnloadLevelpartsOnTrigger));
			swap.GetComponent<LoadUnloadLevelpartsOnTrigger>().Set("_loadLevelPartRootObjectNames", new[] { "Part0" })
				.Set("_unloadLevelPartRootObjectNames", new[] { "Part1", "Part2" });
		});
		EngineHost.Step();
		parts[0].TryLoad(null);
		EngineHost.Run(5);
		// Loading is already true on the same frame and only clears after the frames below. By
		// then Part0 has been unloaded and only the two named parts are loaded.
		DynLevelPartManager.LoadOnlyThoseParts(null, parts[1], parts[2]);
		Assert.True(DynLevelPartManager.Loading);
		EngineHost.Run(10);
		Assert.False(DynLevelPartManager.Loading);
		Assert.Equal(new[] { "Part1", "Part2" }, Singleton<DynLevelPartManager>.Instance.GetLoadedLevelparts());
		// The swap's name lists load Part0 and unload Part1 and Part2.
		swap.Trigger(null);
		EngineHost.Run(5);
		Assert.Equal(new[] { "Part0" }, Singleton<DynLevelPartManager>.Instance.GetLoadedLevelparts());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALevelPartSwitchesItsObjectsOnWhileThePlayerIsInside()
	{
		GameObject player = null;
		BezierTriple inside = null;
		EngineHost.Build(() =>
		{
			player = BubbleTests.Player(Vector3.zero);
			GameObject part = SceneKit.Make("Room", null, typeof(BoxCollider), typeof(LevelPart));
			part.transform.position = new Vector3(10f, 0f, 0f);
			// A 4-unit box centred at x = 10 spans 8 to 12, so the player is inside at 10 and
			// outside at the origin.
			part.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			inside = SceneKit.Make("Lamp", part.transform, typeof(BezierTriple)).GetComponent<BezierTriple>();
		});
		EngineHost.Run(3);
		Assert.False(inside.enabled);
		player.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(3);
		Assert.True(inside.enabled);
		player.transform.position = Vector3.zero;
		EngineHost.Run(3);
		Assert.False(inside.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}
}
