/*
 * Fades renderer alpha under a target object, one fade per object, from a hidden singleton created
 * on first access. AddFade gathers the object's renderers with a _Color property, infers progress
 * from the first renderer's current alpha and replaces any fade already on that object. LateUpdate
 * advances each fade, writes its alpha into every gathered material, and on finishing a fade-out
 * may deactivate objects. Touched renderers are tracked so each gets one MaterialDestroy, and that
 * list is pruned after level parts unload.
 */
using System;
using System.Collections.Generic;
using GameMaster;
using EvtevoUtility;
using UnityEngine;
using System.Linq;

public class GameObjectFadeManager : MonoBehaviour
{
	private static GameObjectFadeManager _instance;
	
	private Dictionary<GameObject, FadeHolder> _fades = new Dictionary<GameObject, FadeHolder>();
	private List<GameObject> _keys = new List<GameObject>();
	private bool _checkSheduled;
	private List<Renderer> _renderersDeleteMaterials = new List<Renderer>();
	
	public static GameObjectFadeManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject();
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<GameObjectFadeManager>();
			}
			return _instance;
		}
	}

	public void LateUpdate()
	{
		for (int i = 0; i < _keys.Count; i++)
		{
			GameObject go = _keys[i];
			FadeHolder fi = _fades[go];
			if (go == null) //if gameobject destroyed
			{
				_fades.Remove(go);
				_keys.Remove(go);
				i--;
				continue;
			}
			if (fi.TimeLeft > 0)
			{
				// Alpha uses the time left before this frame's subtraction: TotalTime 2 and
				// TimeLeft 0.5 give 0.75, inverted to 0.25 for Out.
				fi.Alpha = (fi.TotalTime - fi.TimeLeft)/fi.TotalTime;
				if (fi.Fade == Fade.Out)
				{
					fi.Alpha = 1 - fi.Alpha;
				}
				fi.TimeLeft -= Time.deltaTime;
			}
			else
			{
				// On completion the exact end alpha is set and the entry removed, but the renderer
				// loop below still runs once to write it.
				fi.Alpha = fi.Fade == Fade.In ? 1 : 0;
				if (fi.SetActiveStatus && fi.Fade == Fade.Out)
				{
					SetActiveStuff(go, fi.Renderers, fi.ActivationType, false);
				}
				_fades.Remove(go);
				_keys.Remove(go);
				i--;
			}
			for (int j = 0; j < fi.Renderers.Count; j++)
			{
				var m = fi.Renderers[j];
				Material material = m.material;
				Color c = material.color;
				material.color = new Color(c.r, c.g, c.b, fi.Alpha);
			}
		}
	}
	
	public void AddFade(GameObject go, float time, Fade fade, bool setActiveStatus, GameObjectActivatorFadeSingle.ActivationType activationType)
	{
		// Includes inactive children. Renderer.material returns the renderer's own instance, which
		// is what MaterialDestroy receives; the tracking list keeps that to one per renderer.
		List<Renderer> rs = go.GetComponentsInChildren<Renderer>(true).Where(m=>m.material.HasProperty("_Color")).ToList();
		for (int i = 0; i < rs.Count; i++)
		{
			var r = rs[i];
			if (_renderersDeleteMaterials.Contains(r) == false)
			{
				_renderersDeleteMaterials.Add(r);
				var comp = r.gameObject.AddComponent<MaterialDestroy>();
				comp.MaterialToDestroy = r.material;
			}
		}

		// The first renderer stands for all; -1 means none were found, which skips both resume
		// paths and runs the full time.
		float currentAlpha = rs.Count > 0 ? rs[0].material.color.a : -1;
		float elapsedTime = 0;
		switch (fade)
		{
			case Fade.In :
			{
				if (currentAlpha > -1 && currentAlpha <= 1)
				{
					// Resumes from the current alpha. For example, alpha 0.4 and time 2 leaves 1.2
					// s; since elapsedTime is 0.8, alpha then starts at 0.4.
					elapsedTime = currentAlpha * time;
				}
				// Fade-in activates at the start; fade-out deactivates only when it ends in
				// LateUpdate.
				if (setActiveStatus)
				{
					SetActiveStuff(go, rs, activationType, true);
				}
				break;
			}
			case Fade.Out :
			{
				// Mirrors the fade-in resume: alpha 0.75 with time 2 leaves TimeLeft 1.5, and the
				// first frame computes 1 - 0.5/2 = 0.75.
				if (currentAlpha >= 0)
				{
					elapsedTime = (1 - currentAlpha) * time;
				}
				break;
			}
		}
		FadeHolder fi = new FadeHolder(currentAlpha, fade, rs, time - elapsedTime, time, setActiveStatus, activationType);
		_fades.Remove(go);
		_keys.Remove(go);
		_fades.Add(go, fi);
		_keys.Add(go);
	}

	private static void SetActiveStuff(GameObject go, List<Renderer> renderers, GameObjectActivatorFadeSingle.ActivationType activationType, bool active)
	{
		if (activationType == GameObjectActivatorFadeSingle.ActivationType.Parent || activationType == GameObjectActivatorFadeSingle.ActivationType.Both)
		{
			go.SetActive(active);
		}
		if (activationType == GameObjectActivatorFadeSingle.ActivationType.ChildrenWithRenderers || activationType == GameObjectActivatorFadeSingle.ActivationType.Both)
		{
			foreach (Renderer renderer in renderers)
			{
				renderer.gameObject.SetActive(active);
			}
		}
	}

	private void Start()
	{
		DynLevelPart.LevelPartUnloading += DynLevelPartOnLevelPartUnloading;
	}

	private void OnDestroy()
	{
		DynLevelPart.LevelPartUnloading -= DynLevelPartOnLevelPartUnloading;
	}

	private void DynLevelPartOnLevelPartUnloading()
	{
		// Repeated unload events while a pass is pending collapse into that one delayed pass,
		// which only drops destroyed renderers from the tracking list.
		if (_checkSheduled)
			return;
		_checkSheduled = true;
		this.DelayExec(1, () =>
		{
			_checkSheduled = false;
			for (int i = 0; i < _renderersDeleteMaterials.Count; i++)
			{
				var r = _renderersDeleteMaterials[i];
				if (r == null)
				{
					_renderersDeleteMaterials.RemoveAt(i--);
					continue;
				}
			}
		});
	}

	public enum Fade
	{
		In,
		Out,
	}
	
	private class FadeHolder
	{
		public GameObjectActivatorFadeSingle.ActivationType ActivationType;
		public float Alpha;
		public Fade Fade;
		public List<Renderer> Renderers;
		public float TimeLeft;
		public float TotalTime;
		public bool SetActiveStatus;
	
		public FadeHolder (float alpha, Fade fade, List<Renderer> renderers, float timeLeft, float totalTime, bool setActiveStatus, GameObjectActivatorFadeSingle.ActivationType activationType)
		{
			this.Alpha = alpha;
			this.Fade = fade;
			this.Renderers = renderers;
			this.TimeLeft = timeLeft;
			this.TotalTime = totalTime;
			this.SetActiveStatus = setActiveStatus;
			ActivationType = activationType;
		}
	}
}
