/*
 * A trigger action that, when fired, passes its target, duration, direction and activation choice
 * to the shared fade manager, which performs the fade over later frames.
 */
using UnityEngine;

using System;

using Evtevo.TriggerSystem;
using GameMaster;


public class GameObjectActivatorFadeSingle : Evtevo.TriggerSystem.Action
{
	[SerializeField]
	[InspectorComment("All children of this gameobject will be searched for renderers. All found renderers will be faded.")]
	private GameObject _gameObject;
	[SerializeField]
	private GameObjectFadeManager.Fade _fadeDirection;
	[SerializeField]
	private ActivationType _activationType;
	[SerializeField]
	private float _fadeTime = 1;
	[SerializeField]
	private bool _setActiveState = true;
	
	public override void Trigger()
	{
		GameObjectFadeManager.Instance.AddFade(_gameObject, _fadeTime, _fadeDirection, _setActiveState, _activationType);
	}

	/// <summary>
	/// Selects what gets toggled active: the target, each faded renderer's object, or both.
	/// </summary>
	public enum ActivationType{
		Parent,
		ChildrenWithRenderers,
		Both,
	}
}
