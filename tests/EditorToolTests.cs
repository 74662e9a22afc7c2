/*
 * Checks the mesh-combining tools. CombineMeshMarkerCache caches a marked object and then restores
 * it, and CombineGrid sorts the level's renderers into cells. Part makes unit-cube renderers under
 * the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EditorToolTests : GameTest
{
	[Fact]
	public void TheCombineGridSortsTheLevelsMeshesIntoCells()
	{
		CombineGrid grid = null;
		CombineMeshMarkerCache cache = null;
		MeshRenderer[] parts = new MeshRenderer[4];
		GameObject marked = null;
		EngineHost.Build(() =>
		{
			grid = SceneKit.Make("Level", null, typeof(CombineGrid), typeof(CombineMeshMarkerCache)).GetComponent<CombineGrid>();
			// 2 × 1 × 2 sections give four cells. The expected cell order puts Rock1 at (8, 0, 2)
			// in cell 2 and Rock2 at (2, 0, 8) in cell 1.
			grid._xSections = 2;
			grid._ySections = 1;
			grid._zSections = 2;
			grid._zMax = 5f;
			cache = grid.GetComponent<CombineMeshMarkerCache>();
			for (int i = 0; i < 4; i++)
			{
				parts[i] = Part("Rock" + i, grid.transform, new Vector3(i % 2 == 0 ? 2f : 8f, 0f, i < 2 ? 2f : 8f));
			}
			// The raised tree, the door under DoNotCombine and the cached object are all absent
			// from the expected renderer list.
			Part("Tree", grid.transform, new Vector3(2f, 10f, 2f));
			Part("Door", SceneKit.Make("Doors", grid.transform, typeof(DoNotCombine)).transform, new Vector3(8f, 0f, 8f));
			marked = Part("Combined", grid.transform, new Vector3(8f, 0f, 2f)).gameObject;
		});
		cache.HideCachedObjects = true;
		cache.CacheGameObject(marked);
		// While cached, the object sits on layer 28. Applying the cache puts it back on layer 0
		// and leaves a CombineMeshMarker on it.
		Assert.Equal(28, marked.layer);
		cache.ApplyToChachedGameObjects();
		Assert.Equal(0, marked.layer);
		Assert.NotNull(marked.GetComponent<CombineMeshMarker>());

		grid.CreateGrid();

		Assert.Equal(new List<MeshRenderer>(parts), grid._meshRenderers);
		Assert.Equal(new[] { parts[0] }, grid._grid[0]);
		Assert.Equal(new[] { parts[2] }, grid._grid[1]);
		Assert.Equal(new[] { parts[1] }, grid._grid[2]);
		Assert.Equal(new[] { parts[3] }, grid._grid[3]);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A unit cube with its renderer, as the level's meshes are.</summary>
	static MeshRenderer Part(string name, Transform parent, Vector3 position)
	{
		GameObject go = SceneKit.Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		go.transform.position = position;
		go.GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
		return go.GetComponent<MeshRenderer>();
	}
}
