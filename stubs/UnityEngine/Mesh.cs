// Stand-in for the Unity engine: meshes and mesh filters (vertex data kept and computed on, nothing drawn).
using System;
using System.Linq;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// Arrays are never changed in place, only replaced, so copies of a mesh may share them.
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Vector2[] _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		int[][] _subMeshes = { new int[0] };
		internal MeshFilter Owner;

		public Bounds bounds { get; set; }

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])_normals.Clone(); }
			set { _normals = Channel(value, "normals") ?? _normals; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = Channel(value, "uv") ?? _uv; }
		}

		public Vector2[] uv2
		{
			get { return (Vector2[])_uv2.Clone(); }
			set { _uv2 = Channel(value, "uv2") ?? _uv2; }
		}

		public Color[] colors
		{
			get { return (Color[])_colors.Clone(); }
			set { _colors = Channel(value, "colors") ?? _colors; }
		}

		/// <summary>A vertex channel must be empty or hold one entry per vertex; otherwise Unity refuses it (null).</summary>
		T[] Channel<T>(T[] value, string channel)
		{
			value = value ?? new T[0];
			if (value.Length != 0 && value.Length != _vertices.Length)
			{
				Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
				return null;
			}
			return (T[])value.Clone();
		}

		public int subMeshCount
		{
			get { return _subMeshes.Length; }
			set
			{
				int[][] resized = new int[Math.Max(0, value)][];
				for (int i = 0; i < resized.Length; i++)
				{
					resized[i] = i < _subMeshes.Length ? _subMeshes[i] : new int[0];
				}
				_subMeshes = resized;
			}
		}

		/// <summary>All submeshes' triangles; setting it makes one submesh.</summary>
		public int[] triangles
		{
			get { return _subMeshes.SelectMany(s => s).ToArray(); }
			set
			{
				if (CheckIndices(value))
				{
					_subMeshes = new[] { (int[])value.Clone() };
					RecalculateBounds();
				}
			}
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= _subMeshes.Length)
			{
				Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
				return new int[0];
			}
			return (int[])_subMeshes[submesh].Clone();
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= _subMeshes.Length)
			{
				Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
				return;
			}
			if (CheckIndices(triangles))
			{
				_subMeshes = (int[][])_subMeshes.Clone();
				_subMeshes[submesh] = (int[])triangles.Clone();
				RecalculateBounds();
			}
		}

		bool CheckIndices(int[] indices)
		{
			if (indices == null || indices.Length % 3 != 0 || indices.Any(i => i < 0 || i >= _vertices.Length))
			{
				Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
				return false;
			}
			return true;
		}

		public void Clear()
		{
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
			_uv = _uv2 = new Vector2[0];
			_colors = new Color[0];
			_subMeshes = _subMeshes.Select(s => new int[0]).ToArray();
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		/// <summary>Each vertex's normal is the area-weighted mean of the faces that use it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[_vertices.Length];
			foreach (int[] tris in _subMeshes)
			{
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					Vector3 face = Vector3.Cross(_vertices[tris[i + 1]] - _vertices[tris[i]], _vertices[tris[i + 2]] - _vertices[tris[i]]);
					n[tris[i]] += face;
					n[tris[i + 1]] += face;
					n[tris[i + 2]] += face;
				}
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			_normals = n;
		}

		/// <summary>Reorders data for the GPU's cache in Unity; with no GPU the data stays as it is.</summary>
		public void Optimize()
		{
		}

		internal override Object ShallowCopy()
		{
			Mesh copy = (Mesh)base.ShallowCopy();
			copy.Owner = null;
			return copy;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh _mesh;

		public Mesh sharedMesh
		{
			get { return _mesh; }
			set { _mesh = value; }
		}

		/// <summary>The filter's own copy of its mesh, made on first access as Unity does.</summary>
		public Mesh mesh
		{
			get
			{
				if (_mesh != null && _mesh.Owner != this)
				{
					Mesh copy = Instantiate(_mesh);
					copy.name = _mesh.name + " Instance";
					copy.Owner = this;
					_mesh = copy;
				}
				return _mesh;
			}
			set
			{
				_mesh = value;
				if (value != null)
				{
					value.Owner = this;
				}
			}
		}
	}
}
