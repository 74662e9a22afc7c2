/*
 * Checks that a sprite mesh traced from a texture matches that texture's alpha. Helpers build a
 * texture from an alpha function, trace it into a sprite with one or two materials and one
 * instance, put that instance's mesh on a scene object, and read the mesh back as triangles in
 * texel coordinates. The tests compare those triangles with the traced outline by area and by
 * which texel centres they cover. They also check the triangulator on concave outlines, the
 * opaque-core sub-mesh and a lightmap's material swap. Each scene test builds through EngineHost,
 * steps once and requires no recorded exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpriteMeshTests : GameTest
{
	[Fact]
	public void ASpriteMeshFollowsItsTexturesAlphaAndIsRendered()
	{
		// A U: the notch between the arms is transparent.
		Texture2D texture = Texture(24, (x, y) => x >= 4 && x < 20 && y >= 4 && y < 20 && !(x >= 9 && x < 15 && y >= 9) ? 1f : 0f);
		THSpriteBase sprite = Sprite("Rock", texture, false);
		THSpriteInstanceRenderer renderer = null;
		EngineHost.Build(() => renderer = Place(sprite));
		EngineHost.Step();

		// The lowercased sprite name joined to the instance name "main" given in Sprite.
		Assert.Equal("rock_main", renderer.name);
		Assert.Equal(sprite.Materials[0], renderer.GetComponent<MeshRenderer>().sharedMaterial);
		Vector2[][] triangles = Triangles(renderer.GetComponent<MeshFilter>().sharedMesh, 0, texture);
		Assert.Equal(Area(sprite.Polygon.EdgePoints), triangles.Sum(t => Area(t)), 3);
		// Each opaque texel's centre is covered; a transparent one's is at most on the edge (the mesh ends half a texel out, for filtering).
		for (int y = 0; y < 24; y++)
		{
			for (int x = 0; x < 24; x++)
			{
				bool opaque = texture.GetPixel(x, y).a > 0f;
				// Opaque centres may sit on a triangle edge, while transparent ones fail only if a
				// triangle holds them strictly, so the strict margin is on just for transparent
				// texels.
				Assert.Equal(opaque, triangles.Any(t => Inside(t, new Vector2(x + 0.5f, y + 0.5f), !opaque)));
			}
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheTriangulatorFillsConcaveOutlinesExactly()
	{
		Vector2[][] outlines =
		{
			new[] { new Vector2(0, 0), new Vector2(0, 4), new Vector2(2, 2), new Vector2(4, 4), new Vector2(4, 0) },
			new[] { new Vector2(0, 4), new Vector2(4, 4), new Vector2(4, 0), new Vector2(2, 2), new Vector2(0, 0) },
			new[] { new Vector2(0, 0), new Vector2(0, 5), new Vector2(1, 5), new Vector2(1, 2), new Vector2(2, 2), new Vector2(2, 5), new Vector2(3, 5), new Vector2(3, 2), new Vector2(4, 2), new Vector2(4, 5), new Vector2(5, 5), new Vector2(5, 0) }
		};
		foreach (Vector2[] outline in outlines)
		{
			int[] indices = new THTriangulator(new THPolygon(outline, null, null)).Triangulate();
			// Splitting a simple polygon without adding vertices gives n - 2 triangles: 3 for each
			// notched square and 10 for the twelve-point comb.
			Assert.Equal(outline.Length - 2, indices.Length / 3);
			// For the first two outlines, the 16-unit square less the 4-unit notch gives 12. The
			// comb gives 25 less two 1-by-3 slots, which is 19.
			Assert.Equal(Area(outline), Enumerable.Range(0, indices.Length / 3).Sum(i => Area(new[] { outline[indices[3 * i]], outline[indices[3 * i + 1]], outline[indices[3 * i + 2]] })), 4);
		}
	}

	[Fact]
	public void AnOpaqueCoreGoesToASubMeshWithTheOpaqueShader()
	{
		// Half-transparent glass around an opaque core.
		Texture2D texture = Texture(30, (x, y) => x >= 9 && x < 21 && y >= 9 && y < 21 ? 1f : x >= 4 && x < 26 && y >= 4 && y < 26 ? 0.5f : 0f);
		THSpriteBase sprite = Sprite("Glass", texture, true);
		THSpriteInstanceRenderer renderer = null;
		EngineHost.Build(() => renderer = Place(sprite));
		EngineHost.Step();

		Mesh mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(2, mesh.subMeshCount);
		float core = Area(sprite.Polygon.Holes[0].EdgePoints);
		// Sub-mesh 0 covers the half-transparent ring, which is the outline minus the core, and
		// sub-mesh 1 covers the core.
		Assert.Equal(Area(sprite.Polygon.EdgePoints) - core, Triangles(mesh, 0, texture).Sum(t => Area(t)), 3);
		Assert.Equal(core, Triangles(mesh, 1, texture).Sum(t => Area(t)), 3);
		Assert.Equal(sprite.Materials, renderer.GetComponent<MeshRenderer>().sharedMaterials);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BakingALightmapGivesTheSpriteALightmappedMaterial()
	{
		Texture2D texture = Texture(16, (x, y) => x >= 3 && x < 13 && y >= 3 && y < 13 ? 1f : 0f);
		texture.name = "Stone Wall";
		THSpriteBase sprite = Sprite("Stone", texture, false);
		THSpriteInstanceRenderer renderer = null;
		EngineHost.Build(() => renderer = Place(sprite));
		EngineHost.Step();
		THLightmapArea area = ScriptableObject.CreateInstance<THLightmapArea>();
		area.Init();
		Assert.Equal(0, area.AddObjects(new[] { renderer.gameObject }));

		Texture2D baked = new Texture2D(8, 8);
		area.Lightmap = THLightmap.CreateLightmap(baked, area.GetObjectsForBaking(), Shader.Find("Custom/Lightmapped"), null, false);

		Material material = renderer.GetComponent<MeshRenderer>().sharedMaterial;
		// Shader and texture names are lowercased, with '/' and spaces turned into underscores:
		// "Custom/Lightmapped" and "Stone Wall" give this.
		Assert.Equal("custom_lightmapped_stone_wall", material.name);
		Assert.Equal(texture, material.mainTexture);
		Assert.Equal(baked, material.GetTexture("_LightMap"));
		// The screen rectangle's x1 is the bounds' minimum x and its y2 is their maximum z, so
		// world z maps to screen y.
		Assert.Equal(renderer.GetBounds().min.x, area.Lightmap.ScreenRect.x1, 5);
		Assert.Equal(renderer.GetBounds().max.z, area.Lightmap.ScreenRect.y2, 5);

		Assert.Equal(0, area.RemoveObjects(new[] { renderer.gameObject }));
		area.GetObjectsForBaking();
		// After removal and a new bake list, the sprite's own first material is back on the
		// renderer.
		Assert.Equal(sprite.Materials[0], renderer.GetComponent<MeshRenderer>().sharedMaterial);
		Assert.Empty(EngineHost.Exceptions);
	}

	static Texture2D Texture(int size, Func<int, int, float> alpha)
	{
		Texture2D texture = new Texture2D(size, size, TextureFormat.ARGB32, false);
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				// Every texel is white, so only alpha varies; the function is called with x and y
				// in 0..size-1.
				texture.SetPixel(x, y, new Color(1f, 1f, 1f, alpha(x, y)));
			}
		}
		return texture;
	}

	/// <summary>What the sprite editor makes of a texture: the traced sprite, its materials, one instance at full outline detail.</summary>
	static THSpriteBase Sprite(string name, Texture2D texture, bool subMesh)
	{
		THTexture traced = new THTexture(texture);
		THSpriteBase sprite = ScriptableObject.CreateInstance<THSpriteBase>();
		sprite.name = name;
		sprite.OnSpriteBaseCreatedOrUpdated(texture, traced.Polygon, traced);
		// The main and sub shaders depend on whether the traced polygon has an opaque region.
		THRenderSettings render = new THRenderSettings(traced.Polygon.IsOpaqueAvailable);
		sprite.AddMaterial(new Material(render.MainShader) { mainTexture = texture });
		if (subMesh)
		{
			sprite.AddMaterial(new Material(render.SubShader) { mainTexture = texture });
		}
		// UseSubMesh and the second material both follow subMesh, so the sub-mesh indices line up
		// with Materials.
		THMeshSettings mesh = new THMeshSettings { MeshPrecision = 0f, UseSubMesh = subMesh };
		sprite.AddSpriteInstance("main", new Mesh(), render, new THTextureSettings(), mesh);
		return sprite;
	}

	/// <summary>A sprite placed in a scene: the mesh filter holds the instance's mesh, as the scene file keeps it.</summary>
	static THSpriteInstanceRenderer Place(THSpriteBase sprite)
	{
		GameObject go = SceneKit.Make("Sprite", null, typeof(MeshFilter));
		go.GetComponent<MeshFilter>().sharedMesh = sprite.GetDefaultSprite().Mesh;
		// Set puts the sprite into _spriteBase and returns the renderer, which is added after the
		// filter already holds the mesh.
		return go.AddComponent<THSpriteInstanceRenderer>().Set("_spriteBase", sprite);
	}

	/// <summary>The sub-mesh's triangles in texture pixels, through the mesh's UVs.</summary>
	static Vector2[][] Triangles(Mesh mesh, int subMesh, Texture2D texture)
	{
		Vector2[] uv = mesh.uv;
		int[] t = mesh.GetTriangles(subMesh);
		Vector2 size = new Vector2(texture.width, texture.height);
		// UVs times the texture size give texel coordinates: uv (0.5, 0.25) on a 24-texel texture
		// becomes (12, 6).
		return Enumerable.Range(0, t.Length / 3).Select(i => new[] { Vector2.Scale(uv[t[3 * i]], size), Vector2.Scale(uv[t[3 * i + 1]], size), Vector2.Scale(uv[t[3 * i + 2]], size) }).ToArray();
	}

	static float Area(Vector2[] points)
	{
		float twice = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			Vector2 a = points[i], b = points[(i + 1) % points.Length];
			twice += a.x * b.y - b.x * a.y;
		}
		// Shoelace sum. The absolute value ignores winding: (0,0), (0,1), (1,1), (1,0) sums to -2,
		// which gives 1.
		return Mathf.Abs(twice) / 2f;
	}

	static bool Inside(Vector2[] t, Vector2 p, bool strictly)
	{
		// With strictly set, a point must clear every edge by 1e-4, so a point on an edge counts
		// as outside.
		float e = strictly ? 1e-4f : 0f;
		float d1 = THMath.Area2(t[0], t[1], p), d2 = THMath.Area2(t[1], t[2], p), d3 = THMath.Area2(t[2], t[0], p);
		// A point is inside when all three values share a sign, which accepts either winding.
		return (d1 >= e && d2 >= e && d3 >= e) || (d1 <= -e && d2 <= -e && d3 <= -e);
	}
}
