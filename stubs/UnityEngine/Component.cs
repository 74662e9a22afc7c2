// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject _gameObject;
		internal bool Awoken;

		internal void Attach(GameObject go)
		{
			_gameObject = go;
			go.Components.Add(this);
		}

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject?.transform; }
		}

		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : base.name; }
			set
			{
				if (_gameObject != null)
				{
					_gameObject.name = value;
				}
			}
		}

		/// <summary>
		/// Any string is compared as it stands. Unity checks the tag against the project's defined
		/// tags and reports one that is not defined.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return _gameObject.tag == tag;
		}

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => _gameObject.SendMessage(methodName, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.BroadcastMessage(methodName, value, options);

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Camera camera => GetComponent<Camera>();
		public Light light => GetComponent<Light>();

		internal override void DestroyNow()
		{
			EngineHost.DestroyComponent(this);
		}

		internal void MarkDestroyed()
		{
			base.DestroyNow();
		}
	}

	public partial class Behaviour : Component
	{
		bool _enabled = true;
		internal bool Started;
		internal bool StartDeferred;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> Routines = new List<Coroutine>();
		internal readonly List<EngineHost.Invocation> Invocations = new List<EngineHost.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			System.Reflection.MethodInfo method = Messages.Find(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
			return StartCoroutine((IEnumerator)method.Invoke(this, args), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Routines.Add(c);
			EngineHost.StartRoutine(c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Routines.Where(r => r.MethodName == methodName).ToArray())
			{
				c.Stop();
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Routines.ToArray())
			{
				c.Stop();
			}
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvocation(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvocation(this, methodName, time, repeatRate);
		}

		/// <summary>
		/// Only the cancel-all form exists here. Unity also has CancelInvoke(string), which cancels
		/// one method's calls, and IsInvoking.
		/// </summary>
		public void CancelInvoke()
		{
			Invocations.Clear();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.FillDefaults(so);
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
	}
}
