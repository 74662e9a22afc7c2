// Stand-in for the Unity engine: renderers, materials, shaders, lights and render settings (data kept, nothing drawn).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly List<Renderer> Live = new List<Renderer>();
		Material[] _materials = new Material[0];
		bool _seen;

		static Renderer()
		{
			EngineHost.FrameStep += SendVisibility;
		}

		public Renderer()
		{
			Live.Add(this);
		}

		/// <summary>Once a frame, as the cameras render: OnBecameVisible/OnBecameInvisible to a renderer's object when it comes into some camera's view or leaves them all.</summary>
		static void SendVisibility()
		{
			Live.RemoveAll(r => r.IsDestroyed);
			(Camera, Matrix4x4)[] views = Views().ToArray();
			foreach (Renderer r in Live.ToList())
			{
				if (r.SeenBy(views) != r._seen)
				{
					r._seen = !r._seen;
					r.gameObject.SendMessage(r._seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set
			{
				if (_materials.Length == 0)
				{
					_materials = new Material[1];
				}
				else
				{
					_materials = (Material[])_materials.Clone();
				}
				_materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>The renderer's own copy of its first material, made on first access as Unity does.</summary>
		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < _materials.Length; i++)
				{
					Material m = _materials[i];
					if (m != null && m.Owner != this)
					{
						_materials = (Material[])_materials.Clone();
						_materials[i] = new Material(m) { name = m.name + " (Instance)", Owner = this };
					}
				}
				return (Material[])_materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		internal virtual Mesh BoundsMesh
		{
			get { return GetComponent<MeshFilter>()?.sharedMesh; }
		}

		/// <summary>World-space box around the mesh's bounds as the transform places them.</summary>
		public Bounds bounds
		{
			get
			{
				Mesh mesh = BoundsMesh;
				if (mesh == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return Geometry.TransformBounds(mesh.bounds, transform.localToWorldMatrix);
			}
		}

		/// <summary>True while enabled, active and inside the view of some enabled camera.</summary>
		public bool isVisible
		{
			get { return SeenBy(Views()); }
		}

		/// <summary>The enabled cameras, each with its world-to-clip matrix.</summary>
		static IEnumerable<(Camera, Matrix4x4)> Views()
		{
			return Camera.Live.Select(c => (c, c.WorldToClip));
		}

		bool SeenBy(IEnumerable<(Camera Camera, Matrix4x4 Clip)> views)
		{
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return false;
			}
			Bounds b = bounds;
			return views.Any(v => v.Camera.Sees(v.Clip, b, gameObject.layer));
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		internal override Mesh BoundsMesh
		{
			get { return sharedMesh; }
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> Loaded = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> Globals = new Dictionary<string, object>();
		static readonly HashSet<string> GlobalKeywords = new HashSet<string>();

		/// <summary>Properties the shader declares, with their defaults: Unity's common shaders all have these two.</summary>
		internal readonly Dictionary<string, object> Defaults = new Dictionary<string, object> { { "_Color", Color.white }, { "_MainTex", null } };

		/// <summary>
		/// Unity returns null for a name that matches no shader, but here every name gives a
		/// shader, made on the first request and reused after that, so a null check after Find
		/// never fires.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!Loaded.TryGetValue(name, out Shader shader) || shader == null)
			{
				shader = new Shader { name = name };
				Loaded[name] = shader;
			}
			return shader;
		}

		public static void EnableKeyword(string keyword) => GlobalKeywords.Add(keyword);
		public static void DisableKeyword(string keyword) => GlobalKeywords.Remove(keyword);
		public static void SetGlobalFloat(string propertyName, float value) => Globals[propertyName] = value;
		public static void SetGlobalTexture(string propertyName, Texture value) => Globals[propertyName] = value;
	}

	public class Material : Object
	{
		Dictionary<string, object> _properties = new Dictionary<string, object>();
		internal Renderer Owner;

		public Shader shader { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source)
		{
			shader = source.shader;
			_properties = new Dictionary<string, object>(source._properties);
			name = source.name;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public bool HasProperty(string propertyName)
		{
			return _properties.ContainsKey(propertyName) || (shader != null && shader.Defaults.ContainsKey(propertyName));
		}

		T Get<T>(string propertyName, T fallback)
		{
			if (_properties.TryGetValue(propertyName, out object v) || (shader != null && shader.Defaults.TryGetValue(propertyName, out v)))
			{
				return v is T t ? t : fallback;
			}
			return fallback;
		}

		public void SetFloat(string propertyName, float value) => _properties[propertyName] = value;
		public Color GetColor(string propertyName) => Get(propertyName, new Color(0f, 0f, 0f, 0f));
		public void SetColor(string propertyName, Color value) => _properties[propertyName] = value;
		public void SetVector(string propertyName, Vector4 value) => _properties[propertyName] = value;
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName, null);
		public void SetTexture(string propertyName, Texture value) => _properties[propertyName] = value;

		/// <summary>Would make this pass current for GL drawing; there is no GPU, so it only says whether the (single) pass exists.</summary>
		public bool SetPass(int pass)
		{
			return pass == 0;
		}

		internal override Object ShallowCopy()
		{
			Material copy = (Material)base.ShallowCopy();
			copy._properties = new Dictionary<string, object>(_properties);
			copy.Owner = null;
			return copy;
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	/// <summary>Drawing into render targets: there is no GPU, so nothing is drawn; the active target is kept.</summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			RenderTexture.active = dest;
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
			RenderTexture.active = dest;
		}

		public static void SetRenderTarget(RenderBuffer[] colorBuffers, RenderBuffer depthBuffer)
		{
			RenderTexture.active = colorBuffers.Length > 0 ? colorBuffers[0].Texture : null;
		}
	}

	/// <summary>Immediate-mode drawing: nothing is drawn; the matrix stack and begin/end pairing are kept.</summary>
	public static class GL
	{
		public const int QUADS = 7;

		static readonly Stack<Matrix4x4> Matrices = new Stack<Matrix4x4>();
		static Matrix4x4 _modelview = Matrix4x4.identity;
		static int _mode = -1;

		public static void PushMatrix() => Matrices.Push(_modelview);

		public static void PopMatrix()
		{
			_modelview = Matrices.Count > 0 ? Matrices.Pop() : Matrix4x4.identity;
		}

		public static void LoadOrtho() => _modelview = Matrix4x4.identity;

		public static void Begin(int mode)
		{
			if (_mode >= 0)
			{
				Debug.LogError("GL.Begin without GL.End");
			}
			_mode = mode;
		}

		public static void End()
		{
			if (_mode < 0)
			{
				Debug.LogError("GL.End without GL.Begin");
			}
			_mode = -1;
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void TexCoord2(float x, float y)
		{
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
		}
	}
}
