// The game's own MonoBehaviour extensions (missing from the first commit), written from their callers: delayed calls, first OnEnable, single-item arrays.
// The callers name this class GameMaster.MonoBehaviourExtensions, yet most call its extensions without `using GameMaster;`:
global using GameMaster;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace GameMaster
{
	public static class MonoBehaviourExtensions
	{
		private static readonly ConditionalWeakTable<MonoBehaviour, List<Delegate>> _pending = new ConditionalWeakTable<MonoBehaviour, List<Delegate>>();
		private static readonly ConditionalWeakTable<MonoBehaviour, object> _enabledOnce = new ConditionalWeakTable<MonoBehaviour, object>();

		/// <summary>
		/// Runs action after delay seconds of game time, or of the audio clock (which runs on while the
		/// game is paused) when sceneMusicTimed; a delay of zero or less runs it on the next frame, never
		/// inside this call. It runs on DelayExecInstance, so it runs while the caller is inactive (not
		/// once the caller is destroyed). With
		/// ignoreIfAlreadyDelayed, the call is dropped while an equal one (same method and target) of this
		/// caller is still waiting.
		/// </summary>
		public static void DelayExec(this MonoBehaviour caller, float delay, Action action, bool sceneMusicTimed = false, bool ignoreIfAlreadyDelayed = false)
		{
			Schedule(caller, delay, sceneMusicTimed, ignoreIfAlreadyDelayed, action);
		}

		/// <summary>
		/// As above, starting the coroutine after the delay.
		/// </summary>
		public static void DelayExec(this MonoBehaviour caller, float delay, Func<IEnumerator> routine, bool sceneMusicTimed = false, bool ignoreIfAlreadyDelayed = false)
		{
			Schedule(caller, delay, sceneMusicTimed, ignoreIfAlreadyDelayed, routine);
		}

		/// <summary>
		/// Like DelayExec, but runs as the caller's own coroutine, so it ends with the caller's object.
		/// </summary>
		public static void DelayExecSpecial(this MonoBehaviour caller, float delay, Action action, bool sceneMusicTimed = false)
		{
			caller.StartCoroutine(Delayed(caller, delay, sceneMusicTimed, action, null));
		}

		/// <summary>
		/// Runs action after the next FixedUpdate pass (after the current one when called inside FixedUpdate).
		/// </summary>
		public static void DelayExecNextFixedUpdate(this MonoBehaviour caller, Action action)
		{
			DelayExecInstance.Instance.StartCoroutine(NextFixedUpdate(action));
		}

		/// <summary>
		/// Runs action once condition holds: at once if it already does, else on the first frame it does.
		/// </summary>
		public static void DelayUntil(this MonoBehaviour caller, Func<bool> condition, Action action)
		{
			DelayExecInstance.Instance.StartCoroutine(Until(condition, action));
		}

		/// <summary>
		/// True on the first call for this behaviour (its first OnEnable), false on every later one.
		/// </summary>
		public static bool FirstTimeOnEnableCall<T>(this T behaviour) where T : MonoBehaviour
		{
			return _enabledOnce.TryAdd(behaviour, null);
		}

		public static T[] THToSingleArray<T>(this T item)
		{
			return new T[] { item };
		}

		private static void Schedule(MonoBehaviour caller, float delay, bool sceneMusicTimed, bool ignoreIfAlreadyDelayed, Delegate call)
		{
			List<Delegate> pending = _pending.GetOrCreateValue(caller);
			if (ignoreIfAlreadyDelayed && pending.Contains(call))
			{
				return;
			}
			pending.Add(call);
			DelayExecInstance.Instance.StartCoroutine(Delayed(caller, delay, sceneMusicTimed, call, pending));
		}

		private static IEnumerator Delayed(MonoBehaviour caller, float delay, bool sceneMusicTimed, Delegate call, List<Delegate> pending)
		{
			int frame = Time.frameCount;
			double end = Now(sceneMusicTimed) + delay;
			while (Time.frameCount == frame || Now(sceneMusicTimed) < end)
			{
				yield return null;
			}
			if (pending != null)
			{
				pending.Remove(call);
			}
			// A caller destroyed meanwhile (its scene left) has its call dropped, as its own coroutine would be.
			if (caller == null)
			{
				yield break;
			}
			if (call is Action action)
			{
				action();
			}
			else
			{
				yield return ((Func<IEnumerator>)call)();
			}
		}

		private static double Now(bool sceneMusicTimed)
		{
			return sceneMusicTimed ? AudioSettings.dspTime : Time.time;
		}

		private static IEnumerator NextFixedUpdate(Action action)
		{
			yield return new WaitForFixedUpdate();
			action();
		}

		private static IEnumerator Until(Func<bool> condition, Action action)
		{
			while (!condition())
			{
				yield return null;
			}
			action();
		}
	}
}
