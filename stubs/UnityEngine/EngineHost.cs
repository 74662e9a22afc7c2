// Stand-in for the Unity engine: the player loop that the start and the tests drive, frame by frame.
// Life cycle as Unity calls it: Awake/OnEnable on activation, Start before the first update, FixedUpdate at
// fixed steps, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, then destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Unscaled length of one frame, seconds.</summary>
		public const float FrameTime = 1f / 60f;

		internal static readonly List<Object> PendingDestroy = new List<Object>();
		static readonly List<Coroutine> Running = new List<Coroutine>();
		static readonly List<Behaviour> PendingStart = new List<Behaviour>();
		static readonly List<MonoBehaviour> Invoking = new List<MonoBehaviour>();
		static List<Component> _deferred;
		static float _fixedAccumulator;
		static int _updatePass;

		/// <summary>Exceptions that the game's code threw inside a message; Unity logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Called at the start of each frame, before any script: the start and the tests set input here.</summary>
		public static event Action BeforeFrame;

		internal static event Action FixedStep;
		internal static event Action FrameStep;

		internal class Invocation
		{
			internal string Method;
			internal float At;
			internal float Repeat;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			BeforeFrame?.Invoke();
			Time.BeginFrame(FrameTime);
			RunStarts();
			_fixedAccumulator += Time.deltaTime;
			while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				_fixedAccumulator -= Time.fixedDeltaTime;
				Time.InFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				FixedStep?.Invoke();
				Resume(c => c.Waiting is WaitForFixedUpdate);
				Time.InFixedStep = false;
				RunStarts();
			}
			_updatePass++;
			CallAll("Update");
			FrameStep?.Invoke();
			RunInvokes();
			Resume(c => c.YieldPass < _updatePass && (c.Waiting == null || (c.Waiting is WaitForSeconds w && Time.time >= c.WaitUntil)
				|| (c.Waiting is Coroutine child && child.Done) || (c.Waiting is AsyncOperation op && op.isDone)));
			CallAll("LateUpdate");
			Resume(c => c.Waiting is WaitForEndOfFrame);
			DestroyPending();
			Application.FinishPendingLoad();
		}

		/// <summary>Runs frames.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		/// <summary>Runs frames until this much unscaled time has passed.</summary>
		public static void RunSeconds(float seconds)
		{
			Run(Mathf.CeilToInt(seconds / FrameTime));
		}

		/// <summary>Builds objects as a scene does: every Awake and OnEnable comes after the whole build.</summary>
		public static void Build(Action build)
		{
			bool outer = _deferred == null;
			if (outer)
			{
				_deferred = new List<Component>();
			}
			try
			{
				build();
			}
			finally
			{
				if (outer)
				{
					List<Component> deferred = _deferred;
					_deferred = null;
					foreach (Component c in deferred)
					{
						if (!c.IsDestroyed && !c.Awoken && c.gameObject.activeInHierarchy)
						{
							Awaken(c);
						}
					}
				}
			}
		}

		/// <summary>A plain serializable object as a scene or asset file would give it: its null serialized fields filled.</summary>
		public static T Deserialized<T>(T target) where T : class
		{
			Cloner.FillDefaults(target);
			return target;
		}

		/// <summary>Empties the world: every object, running routine and timer goes, the clock starts again; the execution order is unset.</summary>
		public static void Reset()
		{
			foreach (Object o in Object.All.ToArray())
			{
				o.IsDestroyed = true;
			}
			Object.All.Clear();
			GameObject.Existing.Clear();
			Invoking.Clear();
			PendingDestroy.Clear();
			Running.Clear();
			PendingStart.Clear();
			Exceptions.Clear();
			ExecutionOrder.Clear();
			_fixedAccumulator = 0f;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Random.seed = 12345;
			Screen.SetResolution(1280, 720, false);
			Screen.showCursor = true;
			Screen.lockCursor = false;
			AudioListener.pause = false;
			AudioListener.volume = 1f;
			Physics.Reset();
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		/// <summary>The project's script execution order: lower runs first, 0 by default, creation order within one value.</summary>
		static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		/// <summary>Sets a behaviour type's place in the script execution order, as the project settings do.</summary>
		public static void SetExecutionOrder(Type type, int order)
		{
			ExecutionOrder[type] = order;
		}

		static void CallAll(string message)
		{
			List<Behaviour> receivers = new List<Behaviour>();
			foreach (GameObject go in GameObject.Live)
			{
				if (go.activeInHierarchy)
				{
					receivers.AddRange(go.Components.OfType<Behaviour>().Where(b => Messages.Find(b.GetType(), message) != null));
				}
			}
			foreach (Behaviour b in receivers.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int order) ? order : 0))
			{
				if (b.enabled && !b.IsDestroyed && b.Awoken && !PendingStart.Contains(b) && b.gameObject.activeInHierarchy)
				{
					Messages.Call(b, message);
				}
			}
		}

		static void RunStarts()
		{
			while (PendingStart.Count > 0)
			{
				Behaviour b = PendingStart[0];
				PendingStart.RemoveAt(0);
				if (!b.IsDestroyed && b.isActiveAndEnabled)
				{
					Messages.Call(b, "Start");
				}
				else if (!b.IsDestroyed)
				{
					b.StartDeferred = true;
				}
			}
		}

		internal static void AddInvocation(MonoBehaviour mb, string method, float delay, float repeat)
		{
			mb.Invocations.Add(new Invocation { Method = method, At = Time.time + delay, Repeat = repeat });
			if (!Invoking.Contains(mb))
			{
				Invoking.Add(mb);
			}
		}

		/// <summary>Due Invoke calls, the behaviours taken in creation order.</summary>
		static void RunInvokes()
		{
			Invoking.RemoveAll(m => m.Invocations.Count == 0);
			Invoking.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
			foreach (MonoBehaviour mb in Invoking.ToArray())
			{
				foreach (Invocation inv in mb.Invocations.ToArray())
				{
					if (mb.IsDestroyed || Time.time < inv.At || !mb.Invocations.Contains(inv))
					{
						continue;
					}
					if (inv.Repeat > 0f)
					{
						inv.At += inv.Repeat;
					}
					else
					{
						mb.Invocations.Remove(inv);
					}
					if (mb.gameObject.activeInHierarchy)
					{
						Messages.Call(mb, inv.Method);
					}
				}
			}
		}

		internal static void StartRoutine(Coroutine c)
		{
			Running.Add(c);
			Advance(c);
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in Running.ToArray())
			{
				if (!c.Done && c.Started && ready(c))
				{
					Advance(c);
				}
			}
			Running.RemoveAll(c => c.Done);
		}

		/// <summary>Runs a routine to its next yield.</summary>
		static void Advance(Coroutine c)
		{
			c.Started = true;
			while (!c.Done)
			{
				if (c.Owner.IsDestroyed || !c.Owner.gameObject.activeInHierarchy)
				{
					c.Stop();
					return;
				}
				IEnumerator top = c.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					ReportException(e);
					c.Stop();
					return;
				}
				if (!moved)
				{
					c.Stack.Pop();
					if (c.Stack.Count == 0)
					{
						c.Stop();
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					c.Stack.Push(nested);
					continue;
				}
				c.Waiting = yielded;
				c.YieldPass = _updatePass;
				if (yielded is WaitForSeconds w)
				{
					c.WaitUntil = Time.time + w.Seconds;
				}
				if (yielded is Coroutine child && child.Done)
				{
					continue;
				}
				return;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.activeInHierarchy)
			{
				if (_deferred != null)
				{
					_deferred.Add(c);
				}
				else
				{
					Awaken(c);
				}
			}
		}

		static void Awaken(Component c)
		{
			c.Awoken = true;
			Messages.Call(c, "Awake");
			if (c is Behaviour b && b.enabled && !b.IsDestroyed && c.gameObject.activeInHierarchy)
			{
				Enable(b);
			}
		}

		static void Enable(Behaviour b)
		{
			Messages.Call(b, "OnEnable");
			if (!b.Started)
			{
				b.Started = true;
				PendingStart.Add(b);
			}
			else if (b.StartDeferred)
			{
				b.StartDeferred = false;
				PendingStart.Add(b);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.Awoken || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				Enable(b);
			}
			else
			{
				Messages.Call(b, "OnDisable");
			}
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool nowActive = go.activeInHierarchy;
			if (nowActive == wasActive)
			{
				return;
			}
			List<GameObject> affected = new List<GameObject>();
			Collect(go, affected);
			if (nowActive)
			{
				List<Component> components = affected.SelectMany(g => g.Components).ToList();
				if (_deferred != null)
				{
					_deferred.AddRange(components.Where(c => !c.Awoken));
				}
				foreach (Component c in components)
				{
					if (c.IsDestroyed || !c.gameObject.activeInHierarchy)
					{
						continue;
					}
					if (!c.Awoken)
					{
						if (_deferred == null)
						{
							Awaken(c);
						}
					}
					else if (c is Behaviour b && b.enabled)
					{
						Enable(b);
					}
				}
			}
			else
			{
				foreach (Component c in affected.SelectMany(g => g.Components).ToList())
				{
					if (c is MonoBehaviour mb)
					{
						mb.StopAllCoroutines();
					}
					if (c is Behaviour b && b.enabled && b.Awoken)
					{
						Messages.Call(b, "OnDisable");
					}
				}
			}
		}

		/// <summary>The objects under go whose activeInHierarchy follows go's (children switched off themselves stay out).</summary>
		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.Children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					Collect(child.gameObject, into);
				}
			}
		}

		static void DestroyPending()
		{
			foreach (Object o in PendingDestroy.ToArray())
			{
				if (o.IsDestroyed)
				{
					PendingDestroy.Remove(o);
				}
				else if (o.DestroyAt <= Time.time)
				{
					PendingDestroy.Remove(o);
					o.DestroyNow();
				}
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.IsDestroyed)
			{
				return;
			}
			bool active = go.activeInHierarchy;
			foreach (Transform child in go.transform.Children.ToArray())
			{
				DestroyGameObject(child.gameObject);
			}
			foreach (Component c in go.Components.ToArray().Reverse())
			{
				DestroyComponent(c, active);
			}
			go.transform.parent?.Children.Remove(go.transform);
			go.MarkDestroyed();
		}

		internal static void DestroyComponent(Component c)
		{
			DestroyComponent(c, c.gameObject.activeInHierarchy);
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.IsDestroyed)
			{
				return;
			}
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
			}
			if (active && c is Behaviour b && b.enabled && b.Awoken)
			{
				Messages.Call(b, "OnDisable");
			}
			if (c.Awoken)
			{
				Messages.Call(c, "OnDestroy");
			}
			PendingStart.Remove(c as Behaviour);
			c.MarkDestroyed();
			if (!(c is Transform))
			{
				c.gameObject.Components.Remove(c);
			}
		}

		/// <summary>Sends a message to every live component (OnLevelWasLoaded, OnApplicationPause...).</summary>
		internal static void Broadcast(string message, object value)
		{
			Messages.Send(GameObject.Live, message, value);
		}
	}
}
