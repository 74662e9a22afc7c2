using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class handling the creation of a mesh from the triangulated polygon
/// </summary>
public class THMesh {

	public THMesh ()  {

	}
	
	/// <summary>
	/// Create mesh from polygon with given settings
	/// </summary>
	public static Mesh Create(Mesh mesh, THSpriteInstance spriteInstance)  {
		// No need to compute mesh geometry if we build only a Quad
		if (spriteInstance == null)  {
			// A null instance leaves the passed mesh untouched and returns it as is.
			return mesh;
		} 
		else if (spriteInstance.MeshSettings.UsePlane)  {
			// The plane branch wins over the sub-mesh branch when both flags are set.
			mesh = CreatePlaneMesh(mesh, spriteInstance);
		}
		else if (spriteInstance.MeshSettings.UseSubMesh)  {
			mesh = CreateComplexMesh(mesh, spriteInstance.SpriteBase.Polygon, spriteInstance);
		}
		else {
			// Holes are only triangulated into the main mesh when no opaque data is available;
			// otherwise only the outer edge is used.
			mesh = CreateSimpleMesh(mesh, spriteInstance.SpriteBase.Polygon, spriteInstance, !spriteInstance.SpriteBase.Polygon.IsOpaqueAvailable);
		}
		return mesh;
	}
	
	/// <summary>
	/// Creates a plane mesh whose size is bound to the polygon.
	/// </summary>
	public static Mesh CreatePlaneMesh(Mesh mesh, THSpriteInstance spriteInstance)  {
		// Corners run x1y1, x1y2, x2y2, x2y1, so the quad follows the bounding box of the current
		// edge points.
		Vector2[] planePoints = new Vector2[]  {
			new Vector2(spriteInstance.SpriteBase.Polygon.AABB.x1, spriteInstance.SpriteBase.Polygon.AABB.y1),
			new Vector2(spriteInstance.SpriteBase.Polygon.AABB.x1, spriteInstance.SpriteBase.Polygon.AABB.y2),
			new Vector2(spriteInstance.SpriteBase.Polygon.AABB.x2, spriteInstance.SpriteBase.Polygon.AABB.y2),
			new Vector2(spriteInstance.SpriteBase.Polygon.AABB.x2, spriteInstance.SpriteBase.Polygon.AABB.y1)
		};	
		var planePolygon = new THPolygon(planePoints, null, null);
		return CreateSimpleMesh(mesh, planePolygon, spriteInstance, false);
	}

	/// <summary>
	/// Create simple mesh from edge points of the polygon
	/// </summary>
	public static Mesh CreateSimpleMesh(Mesh mesh, THPolygon polygon, THSpriteInstance spriteInstance, bool holes = false) {
		// Check if Polygon is valid
		if (polygon == null)  {
			return null;
		}

		// Use edges points if no holes are needed
		Vector2[] polyPoints;
		if (holes == true)  {
			polyPoints = polygon.Points;
		}
		else {
			polyPoints = polygon.EdgePoints;
			// The polygon is rebuilt from the edge points alone so the triangulator and the
			// bounding box below ignore any holes.
			polygon = new THPolygon(polyPoints, null, null);
		}
		
		// Check if polygon is open or with less than 3 vertices
		if (polygon.EdgePoints.Length < 3) {
			// EdgePoints yields an empty array for 3 or fewer points, so a plain triangle is
			// rejected here too.
			return null;
		}

		// Loop through polygon points to create mesh vertices and UVs
		Vector3[] meshPoints = new Vector3[polyPoints.Length];
		Vector2[] meshUVs = new Vector2[polyPoints.Length];
		for (int i = 0; i < polyPoints.Length; i++)  {
			// positions are offseted with bounding rect center position in order to position the mesh pivot in the center
			if (spriteInstance.MeshSettings.Orientation == THSpriteOrientation.XY)  {
				// The offset subtracts x1 and the half size held in center, so the box's middle maps
				// to 0; for a box from 10 to 30, x = 10 maps to -10.
				meshPoints[i] = new Vector3
				(
					(polyPoints[i].x - polygon.AABB.x1 - polygon.AABB.center.x) * spriteInstance.MeshSettings.Scale.x,
					(polyPoints[i].y - polygon.AABB.y1 - polygon.AABB.center.y) * spriteInstance.MeshSettings.Scale.y
				);
			}
			else if (spriteInstance.MeshSettings.Orientation == THSpriteOrientation.XZ)  {
				meshPoints[i] = new Vector3
				(
					(polyPoints[i].x - polygon.AABB.x1 - polygon.AABB.center.x) * spriteInstance.MeshSettings.Scale.x, 
					0.0f,
					(polyPoints[i].y - polygon.AABB.y1 - polygon.AABB.center.y) * spriteInstance.MeshSettings.Scale.y
				);
			}

			// we use atlas offsets and texture size to calculate uvs
			// in case we do not use atlas, fallback to regular uvs on the texture
			if (spriteInstance.TextureSettings.UseAtlas && spriteInstance.SpriteBase.SpriteAtlas && spriteInstance.SpriteBase.SpriteAtlas.Texture != null && spriteInstance.SpriteBase.SpriteAtlas.GetAtlasRect(spriteInstance.SpriteBase) != null)  {
				var atlasRect = spriteInstance.SpriteBase.SpriteAtlas.GetAtlasRect(spriteInstance.SpriteBase);
				// A point is moved from sprite texture space into atlas space, then divided by the
				// atlas size. For example, with x = 40, a texture rect x1 of 0, an atlas x1 of 256
				// and a width of 1024, the result is 0.289.
				meshUVs[i].x = (polyPoints[i].x - spriteInstance.SpriteBase.AtlasTexture.TextureRect.x1 + atlasRect.x1) / spriteInstance.SpriteBase.SpriteAtlas.Texture.width;
				meshUVs[i].y = (polyPoints[i].y - spriteInstance.SpriteBase.AtlasTexture.TextureRect.y1 + atlasRect.y1) / spriteInstance.SpriteBase.SpriteAtlas.Texture.height;
			} 
			else  {
				// Without an atlas, the UVs are the raw polygon coordinates divided by the base
				// texture size.
				meshUVs[i].x = polyPoints[i].x / spriteInstance.SpriteBase.BaseTexture.Texture.width;
				meshUVs[i].y = polyPoints[i].y / spriteInstance.SpriteBase.BaseTexture.Texture.height;
			}
		}
		
		// compute triangles
		var triangulator = new THTriangulator(polygon);
		int[] meshTriangles;
		if (triangulator.Validate())  {
			meshTriangles = triangulator.Triangulate();
		} else  {
			Debug.LogError("Cannot create mesh because polygon contains less than 3 points");
			return null;
		}
		
		// copy original vertex color to all points
		Color[] meshColors = new Color[meshPoints.Length];
		for (var j = 0; j < meshColors.Length; j++) {
			meshColors[j] = spriteInstance.MeshSettings.VertexColor;
		}
		
		// Winding is fixed before upload so that RecalculateNormals below points every face the
		// same way.
		SetCCWFaceWinding(meshPoints, meshTriangles, spriteInstance.MeshSettings.Orientation);

		//apply vertices and triangles to mesh
		mesh.Clear();
		mesh.vertices = meshPoints;
		mesh.uv = meshUVs;
		mesh.triangles = meshTriangles;
		mesh.colors = meshColors;
		
		// compute normals and remove useless points
		mesh.RecalculateNormals();
		mesh.Optimize ();

		return mesh;
	}
	
	/// <summary>
	/// Create complex mesh from edge and hole points of the polygon
	/// </summary>
	public static Mesh CreateComplexMesh(Mesh mesh, THPolygon polygon, THSpriteInstance spriteInstance)  {
		// compute a simple mesh with holes, used only for areas calculation
		CreateSimpleMesh(mesh, polygon, spriteInstance, true);
		List<Vector2> holes = new List<Vector2>();
		List<int> triangles = new List<int>();

		// add holes triangulate points in list to compute holes triangles
		var polyHole = polygon.Holes[0];
		int lastHolePoint = polyHole.EdgePoints.Length - 1;
		// Hole vertices are assumed to follow the outer edge points in the vertex array, which is
		// the order that Points builds.
		int lastPoint = polygon.EdgePoints.Length;
		for (int e = 0; e <= lastHolePoint; e++)  {
		 	// The hole is copied in reverse order, and triangles[k] keeps the mesh vertex index
		 	// for local hole vertex k.
		 	holes.Add(polyHole.EdgePoints[lastHolePoint - e]);
		 	triangles.Add(lastPoint + lastHolePoint - e);
		}
		
		// compute triangles and apply it to the mesh sub-mesh
		if (holes.Count > 3)  {
			var polygonHole = new THPolygon(holes.ToArray(), null, null);
			var triangulatorHole = new THTriangulator(polygonHole);
			
			var holeTriangles = triangulatorHole.Triangulate();
			for (int e = 0; e < holeTriangles.Length; e++)  {
				// Triangulator indices are local to the hole polygon, so they are remapped to
				// indices into the full mesh.
				holeTriangles[e] = triangles[holeTriangles[e]];
			}
			SetCCWFaceWinding(mesh.vertices, holeTriangles, spriteInstance.MeshSettings.Orientation);
			mesh.subMeshCount = 2;
			mesh.SetTriangles(holeTriangles, 1);
		}
		
		return mesh;
	}

	/// <summary>
	/// Calculate lightmapping UV on the sprite gameObject (works only in play mode)
	/// </summary>
	public static void SetLightmapUVs(MeshFilter meshFilter, THRect screenRect) {
		if (meshFilter == null || meshFilter.sharedMesh == null || screenRect == null)  {
			return;
		}
		var mesh = meshFilter.sharedMesh;
		var lightmapUV = new Vector2[mesh.vertices.Length];
		var verticesGL = new List<Vector3>(mesh.vertices);
		for (int i = 0; i < verticesGL.Count; i++)  {
			// MultiplyVector applies rotation and scale but not translation, so the position is
			// added separately on the next line.
			verticesGL[i] = meshFilter.transform.localToWorldMatrix.MultiplyVector(verticesGL[i]);
			verticesGL[i] += meshFilter.transform.position;
			var x = (verticesGL[i].x - screenRect.x1) / screenRect.width;
			// World z is used as the second coordinate, so this only fits sprites laid out on the
			// XZ plane.
			var y = (verticesGL[i].z - screenRect.y1) / screenRect.height;
			lightmapUV[i] = new Vector2(x, y);
		}
		mesh.uv2 = lightmapUV;
	}

	/// <summary>
	/// Remove lightmapping uvs
	/// </summary>
	public static void ResetLightmapUVs(MeshFilter meshFilter) {
		if (meshFilter == null || meshFilter.sharedMesh == null) {
			return;
		}
		// An empty array clears the second UV channel.
		meshFilter.sharedMesh.uv2 = new Vector2[0];
	}

	public static Mesh Create(Mesh mesh, THSpriteData spriteData)  {
		// spriteData.Opaque selects the sub-mesh path, unlike the instance overload, which uses
		// UseSubMesh.
		if (spriteData.UsePlane)  {
			mesh = CreatePlaneMesh(mesh, spriteData);
		}
		else if (spriteData.Opaque)  {
			mesh = CreateComplexMesh(mesh, spriteData.Polygon, spriteData);
		}
		else {
			mesh = CreateSimpleMesh(mesh, spriteData.Polygon, spriteData, !spriteData.Polygon.IsOpaqueAvailable);
		}
		return mesh;
	}
	
	/// <summary>
	/// Creates a plane mesh whose size is bound to the polygon.
	/// </summary>
	public static Mesh CreatePlaneMesh(Mesh mesh, THSpriteData spriteData)  {
		Vector2[] planePoints = new Vector2[]  {
			new Vector2(spriteData.Polygon.AABB.x1, spriteData.Polygon.AABB.y1),
			new Vector2(spriteData.Polygon.AABB.x1, spriteData.Polygon.AABB.y2),
			new Vector2(spriteData.Polygon.AABB.x2, spriteData.Polygon.AABB.y2),
			new Vector2(spriteData.Polygon.AABB.x2, spriteData.Polygon.AABB.y1)
		};	
		var planePolygon = new THPolygon(planePoints, null, null);
		return CreateSimpleMesh(mesh, planePolygon, spriteData, false);
	}

	/// <summary>
	/// Create simple mesh from edge points of the polygon
	/// </summary>
	public static Mesh CreateSimpleMesh(Mesh mesh, THPolygon polygon, THSpriteData spriteData, bool holes = false) {
		// Check if Polygon is valid
		if (polygon == null)  {
			return null;
		}

		// Use edges points if no holes are needed
		Vector2[] polyPoints;
		if (holes == true)  {
			polyPoints = polygon.Points;
		}
		else {
			polyPoints = polygon.EdgePoints;
			polygon = new THPolygon(polyPoints, null, null);
		}
		
		// Check if polygon is open or with less than 3 vertices
		if (polygon.EdgePoints.Length < 3) {
			return null;
		}

		// Loop through polygon points to create mesh vertices and UVs
		Vector3[] meshPoints = new Vector3[polyPoints.Length];
		Vector2[] meshUVs = new Vector2[polyPoints.Length];
		for (int i = 0; i < polyPoints.Length; i++)  {
			// positions are offseted with bounding rect center position in order to position the mesh pivot in the center
			if (spriteData.Orientation == THSpriteOrientation.XY)  {
				meshPoints[i] = new Vector3
				(
					(polyPoints[i].x - spriteData.Polygon.AABB.x1 - spriteData.Polygon.AABB.center.x) * spriteData.Scale.x,
					(polyPoints[i].y - spriteData.Polygon.AABB.y1 - spriteData.Polygon.AABB.center.y) * spriteData.Scale.y
				);
			}
			else if (spriteData.Orientation == THSpriteOrientation.XZ)  {
				meshPoints[i] = new Vector3
				(
					(polyPoints[i].x - spriteData.Polygon.AABB.x1 - spriteData.Polygon.AABB.center.x) * spriteData.Scale.x, 
					0.0f,
					(polyPoints[i].y - spriteData.Polygon.AABB.y1 - spriteData.Polygon.AABB.center.y) * spriteData.Scale.y
				);
			}

			// The UVs are the raw polygon coordinates divided by the texture size.
			meshUVs[i].x = polyPoints[i].x / spriteData.TextureSize.x;
			meshUVs[i].y = polyPoints[i].y / spriteData.TextureSize.y;
		}
		
		// compute triangles
		var triangulator = new THTriangulator(polygon);
		int[] meshTriangles;
		if (triangulator.Validate())  {
			meshTriangles = triangulator.Triangulate();
		} else  {
			Debug.LogError("Cannot create mesh because polygon contains less than 3 points");
			return null;
		}
		
		SetCCWFaceWinding(meshPoints, meshTriangles, spriteData.Orientation);

		//apply vertices and triangles to mesh
		mesh.Clear();
		mesh.vertices = meshPoints;
		mesh.uv = meshUVs;
		mesh.triangles = meshTriangles;
		
		// compute normals and remove useless points
		mesh.RecalculateNormals();
		mesh.Optimize ();

		return mesh;
	}
	
	/// <summary>
	/// Create complex mesh from edge and hole points of the polygon
	/// </summary>
	public static Mesh CreateComplexMesh(Mesh mesh, THPolygon polygon, THSpriteData spriteData)  {
		// compute a simple mesh with holes, used only for areas calculation
		CreateSimpleMesh(mesh, polygon, spriteData, true);
		List<Vector2> holes = new List<Vector2>();
		List<int> triangles = new List<int>();

		// add holes triangulate points in list to compute holes triangles
		var polyHole = polygon.Holes[0];
		int lastHolePoint = polyHole.EdgePoints.Length - 1;
		int lastPoint = polygon.EdgePoints.Length;
		for (int e = 0; e <= lastHolePoint; e++)  {
		 	holes.Add(polyHole.EdgePoints[lastHolePoint - e]);
		 	triangles.Add(lastPoint + lastHolePoint - e);
		}
		
		// compute triangles and apply it to the mesh sub-mesh
		if (holes.Count > 3)  {
			var polygonHole = new THPolygon(holes.ToArray(), null, null);
			var triangulatorHole = new THTriangulator(polygonHole);
			
			var holeTriangles = triangulatorHole.Triangulate();
			for (int e = 0; e < holeTriangles.Length; e++)  {
				holeTriangles[e] = triangles[holeTriangles[e]];
			}
			SetCCWFaceWinding(mesh.vertices, holeTriangles, spriteData.Orientation);
			mesh.subMeshCount = 2;
			mesh.SetTriangles(holeTriangles, 1);
		}
		
		return mesh;
	}

	/// <summary>
	/// Flips the winding of every triangle.
	/// </summary>
	public static void FlipFaceNormals(ref int[] triangles)  {
		int a = 0;
		while (a <= triangles.Length - 3)  {
			int b = triangles[a + 2];
			triangles[a + 2] = triangles[a + 1];
			triangles[a + 1] = b;
			a += 3;
		}
	}

	/// <summary>
	/// Enforce CCW winding for all faces
	/// </summary>
	public static void SetCCWFaceWinding(Vector3[] vertices, int[] triangles, THSpriteOrientation orientation)  {
		// The do-while loop assumes triangles.Length is a multiple of 3.
		if (vertices.Length < 3 || triangles.Length < 1)  {
			return;
		} 
		int a = 0;
		do  {
			float n = 0.0f;
			if (orientation == THSpriteOrientation.XY)  {
				n = Vector3.Cross(vertices[triangles[a]] - vertices[triangles[a + 1]], vertices[triangles[a + 2]] - vertices[triangles[a + 1]]).z;
			}
			else if (orientation == THSpriteOrientation.XZ)  {
				n = Vector3.Cross(vertices[triangles[a]] - vertices[triangles[a + 1]], vertices[triangles[a + 2]] - vertices[triangles[a + 1]]).y * -1.0f;
			}
			if (n < 0.0f)  {
				int firstIndex = triangles[a];
				triangles[a] = triangles[a + 2];
				triangles[a + 2] = firstIndex;
			}
			a += 3;
		} while (a < triangles.Length);
	}
	
	// Recalculate the normals of a mesh based on an axis.
	public static Vector3[] RecalculateNormals(Vector3[] vertices, int[] triangles, bool flip = false) {
		var normals = new Vector3[vertices.Length];
		
		// Vertices that no triangle touches normalise to zero.
		for (int i = 0; i <= (triangles.Length - 3); i += 3)
		{
			var v0 = vertices[triangles[i + 1]] - vertices[triangles[i + 0]];
			var v1 = vertices[triangles[i + 2]] - vertices[triangles[i + 0]];
			var normal = Vector3.Cross(v0, v1);
			normals[triangles[i + 0]] += normal;
			normals[triangles[i + 1]] += normal;
			normals[triangles[i + 2]] += normal;
		}
		
		float normalSign = 1.0f;
		if (flip) {
			normalSign = -1.0f;
		}
		for (int i = 0; i < normals.Length; i++)
		{
			normals[i] = normals[i].normalized;
			normals[i] *= normalSign;
		}
		
		return normals;
	}
}
