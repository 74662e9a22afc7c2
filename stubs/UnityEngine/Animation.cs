// Stand-in for the Unity engine: legacy Animation with clip states whose time advances each frame, and a plain Animator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's legacy Animation and a bare Animator. Each Animation keeps named states
	/// with time, weight, fades and queued copies. A static per-frame step advances every live,
	/// enabled one, starts queued copies whose layer has gone idle, and writes the curve values
	/// onto the hierarchy by reflection.
	/// </summary>
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<(string Path, Type Type, string Property, AnimationCurve Curve)> Curves = new List<(string, Type, string, AnimationCurve)>();

		public WrapMode wrapMode { get; set; }

		/// <summary>Seconds: the end of the latest curve.</summary>
		public float length
		{
			get { return Curves.Select(c => c.Curve.length > 0 ? c.Curve[c.Curve.length - 1].time : 0f).DefaultIfEmpty(0f).Max(); }
		}

		/// <summary>Animates a member of a component (e.g. Transform "localPosition.x") below the animated object.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			Curves.RemoveAll(c => c.Path == relativePath && c.Type == type && c.Property == propertyName);
			if (curve != null)
			{
				Curves.Add((relativePath, type, propertyName, curve));
			}
		}

		/// <summary>Writes the clip's values at the time onto the object's hierarchy (only under the mixing transforms, if any).</summary>
		internal void SampleOnto(GameObject root, float time, List<(Transform Root, bool Recursive)> mixing)
		{
			foreach ((string path, Type type, string property, AnimationCurve curve) in Curves)
			{
				Transform target = string.IsNullOrEmpty(path) ? root.transform : root.transform.Find(path);
				Component c = target != null && (mixing.Count == 0 || mixing.Any(m => m.Root != null && (m.Recursive ? target.IsChildOf(m.Root) : target == m.Root))) ? target.gameObject.GetComponent(type) : null;
				if (c != null)
				{
					SetMember(c, property, curve.Evaluate(time));
				}
			}
		}

		static void SetMember(object target, string path, float value)
		{
			string[] parts = path.Split('.');
			string name = parts[0].StartsWith("m_") ? parts[0].Substring(2) : parts[0];
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
			PropertyInfo p = target.GetType().GetProperty(name, flags);
			FieldInfo f = p == null ? target.GetType().GetField(name, flags) : null;
			if ((p == null || !p.CanWrite) && f == null)
			{
				return;
			}
			object current = p != null ? p.GetValue(target) : f.GetValue(target);
			if (parts.Length > 1 && current != null)
			{
				FieldInfo part = current.GetType().GetField(parts[1], flags);
				if (part == null)
				{
					return;
				}
				part.SetValue(current, Convert.ChangeType(value, part.FieldType));
			}
			else
			{
				current = Convert.ChangeType(value, p?.PropertyType ?? f.FieldType);
			}
			if (p != null)
			{
				p.SetValue(target, current);
			}
			else
			{
				f.SetValue(target, current);
			}
		}
	}

	public sealed class AnimationState
	{
		internal Animation Owner;
		internal float FadeTarget = -1f;
		internal float FadeSpeed;
		internal bool StopWhenFaded;
		internal bool QueuedClone;
		internal List<(Transform Root, bool Recursive)> Mixing = new List<(Transform, bool)>();
		bool _enabled;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (!value)
				{
					FadeTarget = -1f;
				}
			}
		}

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public void AddMixingTransform(Transform mix, bool recursive = true)
		{
			Mixing.Add((mix, recursive));
		}

		internal WrapMode Wrap
		{
			get
			{
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : Owner != null ? Owner.wrapMode : WrapMode.Default;
				return mode == WrapMode.Default ? WrapMode.Once : mode;
			}
		}

		/// <summary>The clip time that the pose shows.</summary>
		internal float SampleTime
		{
			get
			{
				switch (Wrap)
				{
					case WrapMode.Loop:
						return Mathf.Repeat(time, length);
					case WrapMode.PingPong:
						return Mathf.PingPong(time, length);
					default:
						return Mathf.Clamp(time, 0f, length);
				}
			}
		}

		internal void Stop()
		{
			enabled = false;
			time = 0f;
		}

		internal AnimationState CopyFor(Animation owner)
		{
			AnimationState copy = (AnimationState)MemberwiseClone();
			copy.Owner = owner;
			copy.Mixing = new List<(Transform, bool)>(Mixing);
			return copy;
		}
	}

	public struct AnimationInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> Live = new List<Animation>();
		List<AnimationState> _states = new List<AnimationState>();
		int _statesOwner;
		List<(AnimationState State, QueueMode Queue, PlayMode Mode)> _queue = new List<(AnimationState, QueueMode, PlayMode)>();
		HashSet<int> _syncedLayers = new HashSet<int>();
		WrapMode _wrapMode;
		AnimationClip _clip;

		static Animation()
		{
			EngineHost.FrameStep += StepAll;
		}

		public Animation()
		{
			_statesOwner = GetInstanceID();
			Live.Add(this);
		}

		/// <summary>The states; an Instantiate copy gets copies of the original's.</summary>
		List<AnimationState> States
		{
			get
			{
				if (_statesOwner != GetInstanceID())
				{
					_states = _states.Where(s => !s.QueuedClone).Select(s => s.CopyFor(this)).ToList();
					_queue = new List<(AnimationState, QueueMode, PlayMode)>();
					_syncedLayers = new HashSet<int>(_syncedLayers);
					_statesOwner = GetInstanceID();
				}
				return _states;
			}
		}

		/// <summary>The default clip; it gets a state of its own.</summary>
		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && this[value.name] == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		public WrapMode wrapMode
		{
			get { return _wrapMode; }
			set
			{
				_wrapMode = value;
				foreach (AnimationState s in States)
				{
					s.wrapMode = value;
				}
			}
		}

		public bool isPlaying
		{
			get { return States.Any(s => s.enabled); }
		}

		public AnimationState this[string name]
		{
			get { return States.FirstOrDefault(s => s.name == name); }
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToList().GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			States.Add(new AnimationState { Owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode });
		}

		public bool IsPlaying(string name)
		{
			return States.Any(s => s.enabled && (s.name == name || s.QueuedClone && s.name == name + " - Queued Clone"));
		}

		public bool Play(PlayMode mode = PlayMode.StopSameLayer)
		{
			return _clip != null && Play(_clip.name, mode);
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			StopOthers(state, mode, 0f);
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			StopOthers(state, mode, fadeLength);
			if (!state.enabled)
			{
				state.enabled = true;
				state.weight = fadeLength > 0f ? 0f : 1f;
			}
			FadeTo(state, 1f, fadeLength, false);
		}

		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			if (!state.enabled)
			{
				state.enabled = true;
				state.weight = 0f;
			}
			FadeTo(state, targetWeight, fadeLength, false);
		}

		/// <summary>Plays a copy of the state after the others finish (CompleteOthers) or at once (PlayNow).</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be queued because it couldn't be found!");
				return null;
			}
			AnimationState clone = state.CopyFor(this);
			clone.name = animation + " - Queued Clone";
			clone.QueuedClone = true;
			clone.enabled = false;
			clone.time = 0f;
			clone.weight = 0f;
			States.Add(clone);
			if (queue == QueueMode.PlayNow)
			{
				StartQueued(clone, mode);
			}
			else
			{
				_queue.Add((clone, queue, mode));
			}
			return clone;
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.Stop();
			}
			_queue.Clear();
			States.RemoveAll(s => s.QueuedClone);
		}

		public void Stop(string name)
		{
			this[name]?.Stop();
		}

		public void Rewind()
		{
			foreach (AnimationState s in States)
			{
				s.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.time = 0f;
			}
		}

		/// <summary>Writes the playing states' poses now.</summary>
		public void Sample()
		{
			// Each state's pose simply overwrites the one written before it, in layer order, and
			// weight only decides whether it is written at all; Unity instead blends the playing
			// states by their weights.
			foreach (AnimationState s in States.Where(s => s.enabled && s.weight > 0f && s.clip != null).OrderBy(s => s.layer))
			{
				s.clip.SampleOnto(gameObject, s.SampleTime, s.Mixing);
			}
		}

		/// <summary>States on the layer advance together in normalized time.</summary>
		public void SyncLayer(int layer)
		{
			_ = States;
			_syncedLayers.Add(layer);
		}

		/// <summary>The default clip plays automatically, as Unity's playAutomatically does.</summary>
		void OnEnable()
		{
			if (_clip != null)
			{
				Play();
			}
		}

		void StopOthers(AnimationState keep, PlayMode mode, float fadeLength)
		{
			foreach (AnimationState s in States.Where(s => s != keep && s.enabled && (mode == PlayMode.StopAll || s.layer == keep.layer)).ToList())
			{
				if (fadeLength > 0f)
				{
					FadeTo(s, 0f, fadeLength, true);
				}
				else
				{
					s.Stop();
				}
			}
		}

		static void FadeTo(AnimationState state, float target, float fadeLength, bool stopWhenFaded)
		{
			if (fadeLength <= 0f)
			{
				state.weight = target;
				state.FadeTarget = -1f;
				if (stopWhenFaded && target <= 0f)
				{
					state.Stop();
				}
				return;
			}
			state.FadeTarget = target;
			state.FadeSpeed = Mathf.Max(Mathf.Abs(target - state.weight), 0.0001f) / fadeLength;
			state.StopWhenFaded = stopWhenFaded;
		}

		void StartQueued(AnimationState clone, PlayMode mode)
		{
			StopOthers(clone, mode, 0f);
			clone.enabled = true;
			clone.weight = 1f;
		}

		static void StepAll()
		{
			Live.RemoveAll(a => a.IsDestroyed);
			foreach (Animation a in Live.ToList())
			{
				if (a.enabled && a.gameObject.activeInHierarchy)
				{
					a.Advance(Time.deltaTime);
				}
			}
		}

		void Advance(float dt)
		{
			List<AnimationState> states = States;
			foreach (IGrouping<int, AnimationState> layer in states.Where(s => s.enabled).GroupBy(s => s.layer).ToList())
			{
				float scale = 1f;
				if (_syncedLayers.Contains(layer.Key))
				{
					float totalWeight = layer.Sum(s => s.weight);
					float mean = totalWeight > 0f ? layer.Sum(s => s.weight * s.length) / totalWeight : 0f;
					scale = mean > 0f ? 1f / mean : 1f;
				}
				foreach (AnimationState s in layer)
				{
					float step = dt * s.speed * (scale != 1f ? s.length * scale : 1f);
					s.time += step;
					if (s.FadeTarget >= 0f)
					{
						s.weight = Mathf.MoveTowards(s.weight, s.FadeTarget, s.FadeSpeed * dt);
						if (s.weight == s.FadeTarget)
						{
							s.FadeTarget = -1f;
							if (s.StopWhenFaded && s.weight <= 0f)
							{
								s.Stop();
							}
						}
					}
					WrapMode wrap = s.Wrap;
					bool ended = step > 0f ? s.time >= s.length : step < 0f && s.time <= 0f;
					if (ended && (wrap == WrapMode.Once || wrap == WrapMode.Clamp))
					{
						s.Stop();
					}
				}
			}
			states.RemoveAll(s => s.QueuedClone && !s.enabled && !_queue.Any(q => q.State == s));
			while (_queue.Count > 0)
			{
				(AnimationState clone, QueueMode queue, PlayMode mode) = _queue[0];
				bool othersPlaying = states.Any(s => s.enabled && s != clone && (mode == PlayMode.StopAll || s.layer == clone.layer));
				if (othersPlaying)
				{
					break;
				}
				_queue.RemoveAt(0);
				StartQueued(clone, mode);
			}
			Sample();
		}
	}

	/// <summary>The clips an Animator's states play (a state is named after its clip).</summary>
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public sealed class Animator : Behaviour
	{
		Dictionary<int, AnimationClip> _current = new Dictionary<int, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>
		/// The normalizedTime argument is ignored here, whereas Unity starts the state at that
		/// point.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && c.name == stateName);
			if (clip == null)
			{
				Debug.LogWarning("Animator.Play: state " + stateName + " could not be found");
				return;
			}
			// Only records the clip as the layer's current one. Nothing in this class advances or
			// samples it, so the object is never posed, unlike Unity's Animator, which animates
			// the object.
			_current = new Dictionary<int, AnimationClip>(_current) { [Math.Max(0, layer)] = clip };
		}

		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			return _current.TryGetValue(layerIndex, out AnimationClip clip)
				? new[] { new AnimationInfo { clip = clip } }
				: new AnimationInfo[0];
		}
	}
}
