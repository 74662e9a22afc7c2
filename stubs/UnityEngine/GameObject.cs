// Stand-in for the Unity engine: GameObject, its components, activation and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		/// <summary>Every GameObject not destroyed (prefabs too), in creation order.</summary>
		internal static readonly List<GameObject> Existing = new List<GameObject>();
		internal readonly List<Component> Components = new List<Component>();
		internal bool KeepOnLoad;
		internal bool IsAsset;
		bool _activeSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Existing.Add(this);
			Transform t = new Transform();
			t.Attach(this);
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return (Transform)Components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag { get; set; } = "Untagged";

		int _layer;

		public int layer
		{
			get { return _layer; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				_layer = value;
			}
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (IsDestroyed || !_activeSelf || IsAsset)
				{
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		[Obsolete("use activeSelf/SetActive")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
			{
				return;
			}
			bool before = activeInHierarchy;
			_activeSelf = value;
			EngineHost.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			// Only m_Type0 is honoured here. Unity's RequireComponent can also name m_Type1 and
			// m_Type2, and Unity adds those components as well.
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Cloner.FillDefaults(c);
			c.Attach(this);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return Components.FirstOrDefault(c => !c.IsDestroyed && type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return Components.Where(c => !c.IsDestroyed && type.IsInstanceOfType(c)).ToArray();
		}

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				yield break;
			}
			yield return this;
			foreach (Transform child in transform.Children.ToArray())
			{
				foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
				{
					yield return go;
				}
			}
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(new[] { this }, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(SelfAndDescendants(false).ToList(), methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		internal static List<GameObject> Live
		{
			get { return Existing.ToList(); }
		}

		/// <summary>
		/// A prefab: an asset, not in the scene. Its components don't run and no search finds it; scene
		/// loads keep it; Instantiate makes live copies of it. The host builds prefabs with this.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name) { IsAsset = true, KeepOnLoad = true };
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Live.Where(g => g.activeInHierarchy && g.name == path[path.Length - 1]))
			{
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (!name.StartsWith("/") || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from FindWithTag. Unity
		/// throws a UnityException for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Live.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// The mesh is empty and carries only the type's name. Unity's primitives get its
			// built-in geometry.
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere:
					go.AddComponent<SphereCollider>();
					break;
				case PrimitiveType.Capsule:
					go.AddComponent<CapsuleCollider>();
					break;
				// Cylinder, Plane and Quad get a BoxCollider here. Unity gives a cylinder a
				// CapsuleCollider and a plane or quad a MeshCollider.
				default:
					go.AddComponent<BoxCollider>();
					break;
			}
			return go;
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public Light light => GetComponent<Light>();

		internal override void DestroyNow()
		{
			EngineHost.DestroyGameObject(this);
		}

		internal void MarkDestroyed()
		{
			Existing.Remove(this);
			base.DestroyNow();
		}
	}

	/// <summary>Unity's messages by name: every component's method of that name, public or not.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (!Cache.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null && t != typeof(Object); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				}
				Cache[(type, name)] = method;
			}
			return method;
		}

		/// <summary>Calls the method on the component; a method returning IEnumerator starts as a coroutine, as in Unity.</summary>
		internal static bool Call(Object c, string name, object value = null, bool hasValue = false)
		{
			MethodInfo method = Find(c.GetType(), name);
			if (method == null)
			{
				return false;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
			if (args.Length == 1 && value == null && method.GetParameters()[0].ParameterType.IsValueType)
			{
				args[0] = Activator.CreateInstance(method.GetParameters()[0].ParameterType);
			}
			try
			{
				object result = method.Invoke(c, args);
				// Any message that returns IEnumerator runs as a coroutine here, Update included.
				// Unity does not accept Update as a coroutine.
				if (result is IEnumerator routine && c is MonoBehaviour mb)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				EngineHost.ReportException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				EngineHost.ReportException(e);
			}
			return true;
		}

		internal static bool Send(IEnumerable<GameObject> targets, string name, object value)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.Components.ToArray())
				{
					if (c is MonoBehaviour && !c.IsDestroyed)
					{
						received |= Call(c, name, value, true);
					}
				}
			}
			return received;
		}
	}
}
