/*
 * Animates material colors toward targets, one transition per material. Starting a transition
 * passes a priority check against any existing one on that material, and the winner snaps the old
 * one to its target and starts from there. Update advances each entry, then holds a finished entry
 * for its block time so lower priorities stay refused, and only then removes it. Trigger objects
 * grouped in OnFinishHolder fire once all their transitions are removed, whether by expiry or by
 * replacement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

using GameMaster;
using Evtevo.TriggerSystem;
using Object = UnityEngine.Object;

public class GameObjectColorTransitionManager : Singleton<GameObjectColorTransitionManager> {
	
	private Dictionary<Material, ColorTransitionHolder> _activeTransitions = new Dictionary<Material, ColorTransitionHolder>();
	[SerializeField] [InspectorReadOnly]
	private float _activeTransitionsCount;
	/// <summary>
	/// Mirrors the dictionary keys so Update can remove entries by index mid-loop, which
	/// enumerating the dictionary would not allow.
	/// </summary>
	private List<Material> _keys = new List<Material>();
	private List<OnFinishHolder> _onFinishes = new List<OnFinishHolder>();

	private void Update()
	{
		for (int i = 0; i < _keys.Count; i++)
		{
			Material material = _keys[i];
			// A key whose entry was already removed elsewhere is dropped here and the index
			// stepped back.
			if (!_activeTransitions.ContainsKey(material))
			{
				_keys.RemoveAt(i--);
				continue;
			}
			ColorTransitionHolder t = _activeTransitions[material];
			t.TimeElapsed += Time.deltaTime;
			
			float blockTimeCount = 0;
			// The overshoot past Time also comes off BlockTime: Time 1, elapsed 1.2 and deltaTime
			// 0.3 take 0.5 off. A Time of 0 finishes on the first frame, so the division below
			// never sees zero.
			if (t.TimeElapsed >= t.Time && t.TransitionFinished == false && t.Material != null)
			{
				blockTimeCount = t.TimeElapsed - t.Time;
				t.TimeElapsed = t.Time;
				t.Material.color = t.To;
				t.TransitionFinished = true;
			}
			// A destroyed material skips the final color but still waits out BlockTime; removal
			// then fires any group this entry was the last of.
			if (t.TransitionFinished || t.Material == null)
			{
				t.BlockTime -= Time.deltaTime + blockTimeCount;
				if (t.BlockTime <= 0)
				{
					_activeTransitions.Remove(material);
					_keys.Remove(material);
					for (int j = 0; j < _onFinishes.Count; j++)
					{
						OnFinishHolder onFinishHolder = _onFinishes[j];
						if(onFinishHolder.Holders.Remove(t))
						{
							if (onFinishHolder.Holders.Count == 0)
							{
								TriggerUtility.Trigger(onFinishHolder.OnFinish, this, null, null, false);
								_onFinishes.RemoveAt(j--);
							}
						}
					}
				}
				continue;
			}
			
			float a = t.TimeElapsed/t.Time;
			t.Material.color = EvtevoUtility.Math.ColorLerp(t.From, t.To, a);
		}
	}
	
	/// <summary>
	/// Equal or higher priority replaces the existing transition, snapping it to its target and
	/// releasing its groups; lower priority returns without registering onFinished, which then
	/// never fires.
	/// </summary>
	public void StatrColorTransition(Material material, float time, Color to, int priority, float blockTime, GameObject onFinished)
	{
		if (_activeTransitions.ContainsKey(material))
		{
			ColorTransitionHolder colorTransitionHolder = _activeTransitions[material];
			if (colorTransitionHolder.Priority <= priority)
			{
				material.color = colorTransitionHolder.To;
				_activeTransitions.Remove(material);
				_keys.Remove(material);
				ReleaseOnFinish(colorTransitionHolder);
			}
			else
			{
				return;
			}
		}
		
		ColorTransitionHolder t = new ColorTransitionHolder(material, time, to, priority, blockTime);
		_activeTransitions.Add(material, t);
		_keys.Add(material);
		if (onFinished != null)
		{
			_onFinishes.Add(new OnFinishHolder(onFinished, t));
		}
	}

	/// <summary>
	/// A material held by a higher priority is skipped; onFinished waits for the ones started.
	/// </summary>
	public void StatrColorTransitionMultiple(IEnumerable<Material> materials, float time, Color to, int priority, float blockTime, GameObject onFinished)
	{
		// Replacement runs before the _Color check, so a material without it can lose its old
		// transition without getting a new one; if nothing starts, the group is empty and
		// onFinished is never triggered.
		var startedTransitions = new List<ColorTransitionHolder>();
		foreach (Material m in materials)
		{
			if (_activeTransitions.ContainsKey(m))
			{
				ColorTransitionHolder colorTransitionHolder = _activeTransitions[m];
				if (colorTransitionHolder.Priority <= priority)
				{
					m.color = colorTransitionHolder.To;
					_activeTransitions.Remove(m);
					_keys.Remove(m);
					ReleaseOnFinish(colorTransitionHolder);
				}
				else
				{
					continue;
				}
			}
			if (!m.HasProperty("_Color"))
			{
				continue;
			}
			ColorTransitionHolder t = new ColorTransitionHolder(m, time, to, priority, blockTime);
			_activeTransitions.Add(m, t);
			_keys.Add(m);
			startedTransitions.Add(t);
		}
		if (onFinished != null)
		{
			_onFinishes.Add(new OnFinishHolder(onFinished, startedTransitions));
		}
	}
	
	/// <summary>
	/// Used on replacement so groups do not keep waiting on a removed transition; a group emptied
	/// here fires at once.
	/// </summary>
	private void ReleaseOnFinish(ColorTransitionHolder t)
	{
		for (int j = 0; j < _onFinishes.Count; j++)
		{
			OnFinishHolder onFinishHolder = _onFinishes[j];
			if (onFinishHolder.Holders.Remove(t) && onFinishHolder.Holders.Count == 0)
			{
				TriggerUtility.Trigger(onFinishHolder.OnFinish, this, null, null, false);
				_onFinishes.RemoveAt(j--);
			}
		}
	}

	private class ColorTransitionHolder
	{
		public float BlockTime;
		public Color From;
		public Material Material;
		public int Priority;
		public float Time;
		public float TimeElapsed;
		public Color To;
		public bool TransitionFinished;
		public ColorTransitionHolder (Material material, float time, Color to, int priority, float blockTime)
		{
			this.BlockTime = blockTime;
			this.Time = time;
			this.Material = material;
			this.To = to;
			this.Priority = priority;
			this.From = material.color;
		}
	}

	private class OnFinishHolder
	{
		public List<ColorTransitionHolder> Holders = new List<ColorTransitionHolder>();
		public GameObject OnFinish;

		public OnFinishHolder(GameObject onFinish, IEnumerable<ColorTransitionHolder> holders)
		{
			OnFinish = onFinish;
			Holders.AddRange(holders);
		}
		public OnFinishHolder(GameObject onFinish, ColorTransitionHolder holder)
		{
			OnFinish = onFinish;
			Holders.Add(holder);
		}
	}
}
