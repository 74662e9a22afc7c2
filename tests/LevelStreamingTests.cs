using UnityEngine;
using Xunit;

public class LevelStreamingTests : GameTest
{
	/// <summary>A streamed part: its scene builds a root tagged LevelPart of the same name; a load and an unload trigger zone.</summary>
	static DynLevelPart Part(string name, Vector3 load, Vector3 unload)
	{
		Application.RegisterScene(name, () =>
		{
			GameObject root = SceneKit.Make(name);
			root.tag = "LevelPart";
			SceneKit.Make("Floor", root.transform, typeof(BoxCollider));
		});
		DynLevelPart part = SceneKit.Make("DynLevelPart " + name, null, typeof(DynLevelPart)).GetComponent<DynLevelPart>()
			.Set("_levelPartRootObjectName", name).Set("_containedSaveObjectIds", new int[0]);
		foreach ((Vector3 at, bool isLoad) in new[] { (load, true), (unload, false) })
		{
			GameObject zone = SceneKit.Make(isLoad ? "Load" : "Unload", part.transform, typeof(BoxCollider), typeof(DynLevelPartTriggerForwarder));
			zone.transform.position = at;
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
			part = Part("Cave", new Vector3(10f, 0f, 0f), new Vector3(-10f, 0f, 0f));
		});
		EngineHost.Run(5);
		Assert.Null(GameObject.Find("Cave"));
		player.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(5);
		GameObject root = GameObject.Find("Cave");
		Assert.NotNull(root);
		Assert.Same(root, part.LevelPartRootObject);
		player.transform.position = new Vector3(-10f, 0f, 0f);
		EngineHost.Run(5);
		Assert.Null(GameObject.Find("Cave"));
		Assert.True(root == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LoadingOnlySomePartsUnloadsTheOthersAndLoadsThemAllBeforeLoadingEnds()
	{
		DynLevelPart[] parts = new DynLevelPart[3];
		EngineHost.Build(() =>
		{
			SceneKit.Make("DynLevelPartManager", null, typeof(DynLevelPartManager));
			for (int i = 0; i < 3; i++)
			{
				parts[i] = Part("Part" + i, new Vector3(100f + 10f * i, 0f, 0f), new Vector3(-100f - 10f * i, 0f, 0f));
			}
		});
		EngineHost.Step();
		parts[0].TryLoad(null);
		EngineHost.Run(5);
		Assert.NotNull(parts[0].LevelPartRootObject);
		DynLevelPartManager.LoadOnlyThoseParts(null, parts[1], parts[2]);
		Assert.True(DynLevelPartManager.Loading);
		EngineHost.Run(10);
		Assert.False(DynLevelPartManager.Loading);
		Assert.Equal(new[] { "Part1", "Part2" }, Singleton<DynLevelPartManager>.Instance.GetLoadedLevelparts());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATriggeredLoadUnloadActionSwapsThePartsItNames()
	{
		DynLevelPart[] parts = new DynLevelPart[3];
		GameObject action = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("DynLevelPartManager", null, typeof(DynLevelPartManager));
			for (int i = 0; i < 3; i++)
			{
				parts[i] = Part("Part" + i, new Vector3(100f + 10f * i, 0f, 0f), new Vector3(-100f - 10f * i, 0f, 0f));
			}
			action = SceneKit.Make("Swap", null, typeof(LoadUnloadLevelpartsOnTrigger));
			action.GetComponent<LoadUnloadLevelpartsOnTrigger>().Set("_loadLevelPartRootObjectNames", new[] { "Part1", "Part2" })
				.Set("_unloadLevelPartRootObjectNames", new[] { "Part0" });
		});
		EngineHost.Step();
		parts[0].TryLoad(null);
		EngineHost.Run(5);
		action.Trigger(null);
		EngineHost.Run(10);
		Assert.Equal(new[] { "Part1", "Part2" }, Singleton<DynLevelPartManager>.Instance.GetLoadedLevelparts());
		Assert.Null(GameObject.Find("Part0"));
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
